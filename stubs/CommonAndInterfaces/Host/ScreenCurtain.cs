// Stand-in for the host's screen curtain service (the real host is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// The screen curtain opacity (0 = no curtain); setting it raises OpacityChanged.
    /// </summary>
    public class ScreenCurtain : IScreenCurtain
    {
        private double _opacity;

        public event EventHandler OpacityChanged;

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                OpacityChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
