// Stand-in for the maker's Lornevia.CommonAndInterfaces shared icon store (the real library is not available).
using System.Windows;
using System.Windows.Media;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// An icon is the application resource of that key, looked up when it is shown; a missing
    /// resource gives no image. Add has nothing to keep.
    /// </summary>
    public static class IconImages
    {
        public static void Add(string iconName)
        {
        }

        public static ImageSource GetImage(string iconName)
        {
            return Application.Current?.TryFindResource(iconName) as ImageSource;
        }
    }
}
