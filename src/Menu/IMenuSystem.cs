namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// What the menu system offers its entries: closing every open context area, and the side
    /// the menu is shown on with its change advice.
    /// </summary>
    public interface IMenuSystem
    {
        MenuPosition Position { get; }

        void CloseContextAreas();
        void AdvicePosition(IMenuItemData menuItemData);
    }
}
