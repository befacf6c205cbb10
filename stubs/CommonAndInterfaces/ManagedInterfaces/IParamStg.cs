// Stand-in for the maker's Lornevia.CommonAndInterfaces state storage contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IParamStg
    {
        /// <summary>
        /// Returns the sub-key, to be handed on as a state context.
        /// </summary>
        object OpenKey(string key);
    }
}
