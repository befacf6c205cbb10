// Stand-in for the maker's Lornevia.CommonAndInterfaces subscription event arguments (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public class EventSubscriptionArgs : EventArgs
    {
        public EventSubscriptionArgs(string name)
        {
            Name = name;
        }

        /// <summary>
        /// What changed, e.g. "UnitChange".
        /// </summary>
        public string Name { get; }
    }
}
