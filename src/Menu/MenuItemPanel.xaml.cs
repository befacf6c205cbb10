/*
 * A WPF panel that stacks menu items into MainGrid and exposes Visible and EdgeVisibility. It is
 * its own DataContext, so its XAML binds to these properties, and each EdgeVisibility set raises
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// Interaction logic for MenuItemPanel.xaml
    /// </summary>
    public partial class MenuItemPanel : IMenuItemPanel, INotifyPropertyChanged
    {
        private Visibility _edgeVisibility;

        public MenuItemPanel()
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// An IMenuItem gets its height and owner panel, but it joins the grid only if it is also a
        /// Control. A null or any other UIElement becomes an empty spacer Control of height
        /// spaceAfter, so AddMenuItem(null, 0, 5) adds a 5-high gap. spaceAfter is ignored
        /// otherwise.
        /// </summary>
        public void AddMenuItem(UIElement uiElement, double height, double spaceAfter)
        {
            var menuItem = uiElement as IMenuItem;
            var control = uiElement as Control;
            if (menuItem != null)
            {
                menuItem.Height = height;
                menuItem.OwnerPanel = this;
            }
            else if (control != null)
            {
                control.Height = height;
            }
            else
            {
                control = new Control { Height = spaceAfter };
            }

            if (control != null)
            {
                MainGrid.Children.Add(control);
            }
        }

        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility EdgeVisibility
        {
            get { return _edgeVisibility; }
            set
            {
                _edgeVisibility = value;
                Notify("EdgeVisibility");
            }
        }

        public void CloseContextAreas()
        {
            // The full name is needed because the MenuSystem property shadows the static class.
            Lornevia.MenuManagement.Menu.MenuSystem.CloseChildrenMenuItems(this);
        }


        public bool CanClose
        {
            // Always closable; assigned values are discarded.
            get { return true; }
            set { }
        }

        public IMenuSystem MenuSystem { get; set; }

        /// <summary>
        /// The empty delegate lets Notify raise the event without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        protected void Notify(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
