// Stand-in for the maker's Lornevia.CommonAndInterfaces delegating provider parameter (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DelegatingParameter
{
    /// <summary>
    /// Only its namespace is used (a using directive in TopBar/Values.xaml.cs); nothing calls it.
    /// </summary>
    public class DelegatingStringParameter
    {
    }
}
