/*
 * COM-imported callback whose one method, dispatch ID 1, receives a color table as a safe array of
 * 32-bit integers.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.PaletteControl
{
    [Guid("F12B6A80-AC52-11D2-8F95-00105A3ED779")]
    [TypeIdentifier()]
    [ComImport()]
    public interface IPaletteObserver
    {
        [DispId(1)]
        void NotifyPaletteChanged(
            [In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)]int[] saColorTable);
    }
}
