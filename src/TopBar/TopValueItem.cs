using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// Menu item node over one child of the Values node. Its name joins namespace and name with no
    /// separator, as AddItem names the area, so UnRegisterItem finds it. The title never changes.
    /// </summary>
    public class TopValueItem : IMenuItemNode
    {
        public TopValueItem(XmlNode node, bool isVisible, bool timeoutSignalled)
        {
            ItemNode = node;
            IsVisible = isVisible;
            TimeoutSignalled = timeoutSignalled;
            ItemName = node.GetXmlAttribute("namespace") + node.GetXmlAttribute("name");
        }

        public XmlNode ItemNode { get; private set; }
        public bool IsVisible { get; set; }
        public string ItemName { get; private set; }
        public string ForceTitleTranslate { get { return ""; } }
        public bool TimeoutSignalled { get; private set; }
        public event EventHandler OnTitleChanged { add { } remove { } }
    }
}
