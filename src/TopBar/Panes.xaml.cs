using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// One command button per Panes/Pane entry of the top bar node (see CommandButtons).
    /// </summary>
    public partial class Panes : UserControl, IMenu
    {
        public Panes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The buttons are sized as the signal buttons, from the bar height read as TopBarData does.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            double size = WpfScreenMeasure.Dimension(XmlHelpers.GetAttribute(menuItemNode, "height", "0.05")) * 0.75;
            CommandButtons.Add(panel, menuItemNode.SelectNodes("Panes/Pane"), size, locator);
        }

        public bool HasMenuItems
        {
            get { return panel.Children.Count > 0; }
            set { }
        }
    }
}
