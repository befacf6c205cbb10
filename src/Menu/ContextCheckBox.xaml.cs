/*
 * Menu item control that shows a menu item's data through binding and stores the menu system it
 * was created with.
 */
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    public partial class ContextCheckBox : UserControl, IMenuItem
    {
        /// <summary>
        /// Initializes a new instance of the ContextCheckBox class
        /// </summary>
        /// <param name="menuSystem"></param>
        /// <param name="menuItemData"></param>
        public ContextCheckBox(IMenuSystem menuSystem, IMenuItemData menuItemData)
        {
            InitializeComponent();

            _menuSystem = menuSystem;
            DataContext = menuItemData;
            // Starts closable, and nothing in this class changes that afterwards.
            CanClose = true;
        }

        private readonly IMenuSystem _menuSystem;

        #region IMenuItem Members

        public IMenuItemPanel OwnerPanel { get; set; }
        /// <summary>
        /// Always reports itself as not visible in the context area and ignores any assignment.
        /// </summary>
        public bool ContextVisible
        {
            get { return false; }
            set { }
        }

        public bool CanClose { get; set; }

        #endregion
    }
}
