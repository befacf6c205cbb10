// Stand-in for the maker's Lornevia.CommonAndInterfaces process proxy manager service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IProcessProxyManager
    {
        ISaAlarmAdapter SaAlarmAdapter();

        IPositionObjectsAdapter PositionObjectsAdapter();
    }
}
