namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// An entry of a menu panel or context window; ContextVisible opens or closes its pop-up,
    /// and CanClose false keeps it open.
    /// </summary>
    public interface IMenuItem
    {
        double Height { get; set; }
        IMenuItemPanel OwnerPanel { get; set; }
        bool ContextVisible { get; set; }
        bool CanClose { get; set; }
    }
}
