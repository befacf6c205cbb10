// Stand-in for the maker's Lornevia.CommonAndInterfaces double parameter proxy (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class DoubleParameterProxy : ParameterProxy
    {
    }
}
