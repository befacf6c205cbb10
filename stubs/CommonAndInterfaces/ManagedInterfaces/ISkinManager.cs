// Stand-in for the maker's Lornevia.CommonAndInterfaces skin manager service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISkinManager
    {
        void Advice(ISkinUser skinUser);
    }
}
