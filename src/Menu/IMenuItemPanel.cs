using System.Windows;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A column of menu entries: a level panel, a tab or a context window.
    /// </summary>
    public interface IMenuItemPanel
    {
        bool Visible { get; set; }
        Visibility EdgeVisibility { get; set; }
        bool CanClose { get; set; }
        IMenuSystem MenuSystem { get; set; }
        string Name { get; set; }

        void CloseContextAreas();
        void AddMenuItem(UIElement menuItem, double height, double spaceAfter);
    }
}
