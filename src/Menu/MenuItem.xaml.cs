using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// Interaction logic for MenuItem.xaml
    /// </summary>
    public partial class MenuItem : IMenuItem
    {
        /// <summary>
        /// Kept, but not read anywhere in this class.
        /// </summary>
        private IMenuSystem _menuSystem;

        /// <summary>
        /// Construct a menu item, this is the button looking like ("<Full Screen>")
        /// </summary>
        /// <param name="menuSystem"></param>
        public MenuItem(IMenuSystem menuSystem)
        {
            InitializeComponent();
            CanClose = true;
            _menuSystem = menuSystem;
        }

        #region IMenuItem Members

        /// <summary>
        /// Explicit implementation maps the interface height onto the control's own Height;
        /// LevelTwoContextButton maps it onto its center button instead.
        /// </summary>
        double IMenuItem.Height {
           get { return Height; }
           set { Height = value; }
        }

        /// <summary>
        /// On which Menu Panel is the MenuItem located
        /// </summary>
        public IMenuItemPanel OwnerPanel { get; set; }

        /// <summary>
        /// Not used for this class
        /// </summary>
        public bool ContextVisible
        {
            // This item has no popup, so it always reports closed and ignores any set.
            get { return false; }
            set { }
        }

        /// Not used for this class
        public bool CanClose { get; set; }

        /// Not used for this class
        public bool Load(System.Xml.XmlNode menuItemNode)
        {
            // Always reports success without reading the node.
            return true;
        }

        #endregion
    }
}
