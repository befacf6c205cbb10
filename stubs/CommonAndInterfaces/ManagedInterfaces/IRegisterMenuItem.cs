// Stand-in for the maker's Lornevia.CommonAndInterfaces item registration contract (the real library is not available).
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IRegisterMenuItem
    {
        void RegisterItem(IMenuItemNode menuItemNode);

        void UnRegisterItem(IMenuItemNode menuItemNode);

        void UnRegisterItem(string itemName);

        Dictionary<string, IValueItem> RegisteredItems { get; }
    }
}
