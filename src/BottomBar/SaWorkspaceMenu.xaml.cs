using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// One button per Workspace entry of the SaWorkspaceMenu node, e.g.
    /// &lt;Workspace icon="IconSaViewAll"&gt;&lt;Parameter ... command="..."/&gt;&lt;/Workspace&gt;.
    /// The button shows the entry's icon and a click runs its Parameter command.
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
            foreach (XmlNode workspaceNode in menuItemNode.SelectNodes("Workspace"))
            {
                IDisplayButtonParameter parameter =
                    ParameterHelperMethods.MakeParameter(null, workspaceNode.SelectSingleNode("Parameter"), locator);
                string icon = XmlUtilites.GetXmlAttribute(workspaceNode, "icon");
                var button = new Button();
                new ButtonBuilder(locator, button, size, icon + "Normal", icon + "Disabled", 1.0);
                button.Click += (sender, args) => parameter.DoCommand();
                workspacePanel.Children.Add(button);
            }
        }

        public bool HasMenuItems
        {
            get { return workspacePanel.Children.Count > 0; }
            set { }
        }
    }
}
