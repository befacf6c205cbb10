using System.Windows.Input;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// The menu's cursors, taken from the system cursors.
    /// </summary>
    public static class OurCursors
    {
        public static readonly Cursor Arrow = Cursors.Arrow;
        public static readonly Cursor Processing = Cursors.Wait;
        /// <summary>
        /// Shown over a value that a sideways drag scrolls.
        /// </summary>
        public static readonly Cursor ArrowFastScroll = Cursors.ScrollWE;
    }
}
