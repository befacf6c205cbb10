// Stand-in for the maker's Lornevia.CommonAndInterfaces global display service contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.GlobalDisplay
{
    public interface IGlobalDisplayCtrl
    {
        /// <summary>
        /// The display unit of that name (e.g. "Palette"); null when there is none.
        /// </summary>
        void GetUnitPtr(string unitName, out object unit);
    }
}
