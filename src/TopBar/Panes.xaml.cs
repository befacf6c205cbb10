using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// One button per Panes/Pane entry of the top bar node, e.g.
    /// &lt;Pane icon="IconSaViewAll"&gt;&lt;Parameter ... command="..."/&gt;&lt;/Pane&gt;.
    /// The button shows the entry's icon and a click runs its Parameter command.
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
            foreach (XmlNode paneNode in menuItemNode.SelectNodes("Panes/Pane"))
            {
                IDisplayButtonParameter parameter =
                    ParameterHelperMethods.MakeParameter(null, paneNode.SelectSingleNode("Parameter"), locator);
                string icon = XmlUtilites.GetXmlAttribute(paneNode, "icon");
                var button = new Button();
                new ButtonBuilder(locator, button, size, icon + "Normal", icon + "Disabled", 1.0);
                button.Click += (sender, args) => parameter.DoCommand();
                panel.Children.Add(button);
            }
        }

        public bool HasMenuItems
        {
            get { return panel.Children.Count > 0; }
            set { }
        }
    }
}
