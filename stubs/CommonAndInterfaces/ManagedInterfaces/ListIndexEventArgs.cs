// Stand-in for the maker's Lornevia.CommonAndInterfaces list-index event arguments (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class ListIndexEventArgs : EventArgs
    {
        public ListIndexEventArgs(int listIndex)
        {
            ListIndex = listIndex;
        }

        public int ListIndex { get; }
    }
}
