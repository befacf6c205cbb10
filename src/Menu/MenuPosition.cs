namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// The screen side the menu is shown on.
    /// </summary>
    public enum MenuPosition
    {
        Left,
        Right
    }
}
