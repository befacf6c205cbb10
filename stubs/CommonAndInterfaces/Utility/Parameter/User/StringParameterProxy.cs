// Stand-in for the maker's Lornevia.CommonAndInterfaces string parameter proxy (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class StringParameterProxy : ParameterProxy, IStringParameterProxy
    {
        public void Set(string value)
        {
            base.Set(value);
        }
    }
}
