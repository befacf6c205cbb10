// Stand-in for the maker's Lornevia.CommonAndInterfaces registered item contract (the real library is not available).
using System;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuItemNode
    {
        XmlNode ItemNode { get; }

        bool IsVisible { get; set; }

        string ItemName { get; }

        string ForceTitleTranslate { get; }

        bool TimeoutSignalled { get; }

        /// <summary>
        /// Raised with the node as sender when ForceTitleTranslate changes.
        /// </summary>
        event EventHandler OnTitleChanged;
    }
}
