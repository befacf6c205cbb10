// Stand-in for the maker's Lornevia.CommonAndInterfaces configuration storage contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHierarchicalParameterStg
    {
        bool GetValue(string key, bool defaultValue);

        string GetValue(string key, string defaultValue);

        /// <summary>
        /// The storage below the named key.
        /// </summary>
        IHierarchicalParameterStg Clone(string key);
    }
}
