// Stand-in for the maker's Lornevia.CommonAndInterfaces 64-bit integer parameter proxy (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class LongLongParameterProxy : ParameterProxy
    {
    }
}
