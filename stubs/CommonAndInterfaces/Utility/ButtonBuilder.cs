// Stand-in for the maker's Lornevia.CommonAndInterfaces icon button builder (the real library is not available).
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Makes a button square of the given size and shows the selected icon set's image, scaled by
    /// iconScale: the normal icon while the button is enabled, the disabled one otherwise. The
    /// image is looked up again on a skin change.
    /// </summary>
    public class ButtonBuilder : ISkinUser
    {
        private readonly Button _button;
        private readonly Image _image = new Image();
        private readonly IconSet[] _iconSets;
        private IconSet _iconSet;

        public ButtonBuilder(IServiceLocator locator, Button button, double size, string normalIconName, string disabledIconName, double iconScale)
            : this(locator, button, size, iconScale, new IconSet("", normalIconName, disabledIconName))
        {
        }

        public ButtonBuilder(IServiceLocator locator, Button button, double size, IconSet firstIconSet, IconSet secondIconSet, double iconScale)
            : this(locator, button, size, iconScale, firstIconSet, secondIconSet)
        {
        }

        private ButtonBuilder(IServiceLocator locator, Button button, double size, double iconScale, params IconSet[] iconSets)
        {
            _button = button;
            _iconSets = iconSets;
            _iconSet = iconSets[0];
            _button.Width = size;
            _button.Height = size;
            _image.Width = size * iconScale;
            _image.Height = size * iconScale;
            _button.Content = _image;
            _button.IsEnabledChanged += (sender, e) => ShowIcon();
            var skinManager = locator.LocateService(typeof(ISkinManager)) as ISkinManager;
            if (skinManager != null)
            {
                skinManager.Advice(this);
            }
            ShowIcon();
        }

        public string ToolTip
        {
            set { _button.ToolTip = value; }
        }

        public Visibility Visibility
        {
            set { _button.Visibility = value; }
        }

        /// <summary>
        /// Shows the icon set with that key; an unknown key keeps the current one.
        /// </summary>
        public void SelectIconSet(string key)
        {
            foreach (var iconSet in _iconSets)
            {
                if (iconSet.Key == key)
                {
                    _iconSet = iconSet;
                }
            }
            ShowIcon();
        }

        public void InitializeSkin(ISkinManager skinManager)
        {
        }

        public void OnSkinChanged(object sender, System.EventArgs e)
        {
            ShowIcon();
        }

        private void ShowIcon()
        {
            _image.Source = IconImages.GetImage(_button.IsEnabled ? _iconSet.NormalIconName : _iconSet.DisabledIconName);
        }
    }
}
