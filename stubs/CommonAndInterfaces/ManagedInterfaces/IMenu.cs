// Stand-in for the maker's Lornevia.CommonAndInterfaces menu component contract (the real library is not available).
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenu
    {
        bool HasMenuItems { get; set; }

        void Load(XmlNode menuItemNode, IServiceLocator locator);
    }
}
