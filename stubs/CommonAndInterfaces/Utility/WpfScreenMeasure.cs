// Stand-in for the maker's Lornevia.CommonAndInterfaces screen measure helper (the real library is not available).
using System.Globalization;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Turns a fraction of the primary screen's height into WPF units, so sizes scale with the screen.
    /// </summary>
    public static class WpfScreenMeasure
    {
        public static double Dimension(double screenFraction)
        {
            return Height(screenFraction);
        }

        /// <summary>
        /// The fraction is read with the invariant culture, e.g. "0.027".
        /// </summary>
        public static double Dimension(string screenFraction)
        {
            return Dimension(double.Parse(screenFraction, CultureInfo.InvariantCulture));
        }

        public static double Height(double screenFraction)
        {
            return screenFraction * SystemParameters.PrimaryScreenHeight;
        }
    }
}
