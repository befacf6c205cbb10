/*
 * Menu item that opens a dialog: after the base loading, a DialogHelper is built from the Button
 * node and the service locator, and DoCommand launches it with the item's state storage.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
    public class DialogMenuItemData : MenuItemData
    {

        private DialogHelper _dialogHelper;
        public DialogMenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes) : base(stateStorage, menuItemSizes)
        {
            
        }

        public override void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
        {
            base.LoadData(menuItemNode, locator, defaultHeight);

            _dialogHelper = new DialogHelper((ILanguageUser)null, menuItemNode.SelectSingleNode("Button"), locator);
        }

        /// <summary>
        /// Does nothing until LoadData has created the helper.
        /// </summary>
        public override void DoCommand()
        {
            if (_dialogHelper != null)
            {
                _dialogHelper.LaunchDialog(StateStorage);
            }
        }


    }
}
