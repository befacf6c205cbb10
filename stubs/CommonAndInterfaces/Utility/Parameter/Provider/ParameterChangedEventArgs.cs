// Stand-in for the maker's Lornevia.CommonAndInterfaces provider change event (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs args);

    public class ParameterChangedEventArgs : EventArgs
    {
        public ParameterChangedEventArgs(string name)
        {
            Name = name;
        }

        /// <summary>The name of the parameter that was written from outside.</summary>
        public string Name { get; private set; }
    }
}
