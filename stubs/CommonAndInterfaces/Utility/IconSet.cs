// Stand-in for the maker's Lornevia.CommonAndInterfaces button icon set (the real library is not available).
namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// A named pair of icon resource keys: one shown while the button is enabled, one while disabled.
    /// </summary>
    public class IconSet
    {
        public IconSet(string key, string normalIconName, string disabledIconName)
        {
            Key = key;
            NormalIconName = normalIconName;
            DisabledIconName = disabledIconName;
        }

        public string Key { get; }

        public string NormalIconName { get; }

        public string DisabledIconName { get; }
    }
}
