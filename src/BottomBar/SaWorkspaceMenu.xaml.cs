using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// One command button per Workspace entry of the SaWorkspaceMenu node (see CommandButtons).
    /// </summary>
    public partial class SaWorkspaceMenu : IMenu
    {
        public SaWorkspaceMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The buttons take the bottom bar's height, read from the parent node as BottomBarData does.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            double size = WpfScreenMeasure.Dimension(XmlHelpers.GetAttribute(menuItemNode.ParentNode, "height", "0.027"));
            CommandButtons.Add(workspacePanel, menuItemNode.SelectNodes("Workspace"), size, locator);
        }

        public bool HasMenuItems
        {
            get { return workspacePanel.Children.Count > 0; }
            set { }
        }
    }
}
