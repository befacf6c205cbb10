// Stand-in for the maker's Lornevia.CommonAndInterfaces string parameter proxy contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public interface IStringParameterProxy : IParameterProxy
    {
        void Set(string value);
    }
}
