using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// The buttons of the top bar's panes and the bottom bar's workspace menu: one per entry, e.g.
    /// &lt;Pane icon="IconSaViewAll"&gt;&lt;Parameter ... command="..."/&gt;&lt;/Pane&gt;.
    /// The button shows the entry's icon and a click runs its Parameter command.
    /// </summary>
    public static class CommandButtons
    {
        public static void Add(Panel panel, XmlNodeList entries, double size, IServiceLocator locator)
        {
            foreach (XmlNode entry in entries)
            {
                IDisplayButtonParameter parameter =
                    ParameterHelperMethods.MakeParameter(null, entry.SelectSingleNode("Parameter"), locator);
                string icon = XmlUtilites.GetXmlAttribute(entry, "icon");
                var button = new Button();
                new ButtonBuilder(locator, button, size, icon + "Normal", icon + "Disabled", 1.0);
                button.Click += (sender, args) => parameter.DoCommand();
                panel.Children.Add(button);
            }
        }
    }
}
