// Stand-in for the maker's Lornevia.CommonAndInterfaces palette unit contract (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Interop.PaletteControl
{
    /// <summary>
    /// The echogram colour table (256 Win32 COLORREF values, 0x00BBGGRR).
    /// </summary>
    public interface IPaletteManager
    {
        /// <summary>
        /// The observer implements the palette observer COM interface
        /// (GUID F12B6A80-AC52-11D2-8F95-00105A3ED779) and is told each change of the table.
        /// </summary>
        void Attach(object observer);

        void GetColorTable(ref int[] colorTable);
    }
}
