/*
 * Event data carrying a source string and a blink flag, both set once at construction.
 */
using System;

namespace Lornevia.MenuManagement.Menu
{
    public class BlinkChangedEventArgs : EventArgs
    {
        public string Source { get; private set; }
        public bool Blink { get; private set; }

        public BlinkChangedEventArgs(string source, bool blink)
        {
            Source = source;
            Blink = blink;
        }
    }
}
