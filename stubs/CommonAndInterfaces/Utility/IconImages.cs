// Stand-in for the maker's Lornevia.CommonAndInterfaces shared icon store (the real library is not available).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The icon names the components ask for. An icon is the application resource of that key;
    /// a missing resource gives no image.
    /// </summary>
    public static class IconImages
    {
        private static readonly HashSet<string> IconNames = new HashSet<string>();

        public static void Add(string iconName)
        {
            IconNames.Add(iconName);
        }

        public static ImageSource GetImage(string iconName)
        {
            return Application.Current?.TryFindResource(iconName) as ImageSource;
        }
    }
}
