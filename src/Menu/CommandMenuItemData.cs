/*
 * Menu item whose command simply forwards to its bound parameter's DoCommand; construction passes
 * the state storage and item sizes straight to the base item.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
#pragma warning disable 659,661
    public class CommandMenuItemData : MenuItemData
#pragma warning restore 659,661
    {

        public CommandMenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes)
            : base(stateStorage, menuItemSizes)
        {
        }

        public override void DoCommand()
        {
            Parameter.DoCommand();
        }
    }
}
