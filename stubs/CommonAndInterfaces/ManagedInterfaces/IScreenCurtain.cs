// Stand-in for the maker's Lornevia.CommonAndInterfaces screen curtain service contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The host's screen curtain: the opacity that dims the screen, raised again when it changes.
    /// </summary>
    public interface IScreenCurtain
    {
        double Opacity { get; }

        event EventHandler OpacityChanged;
    }
}
