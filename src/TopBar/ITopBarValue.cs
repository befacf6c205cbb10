using System.Windows;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// A readout area of the values panel: found by its name, shown or collapsed by the values
    /// list.
    /// </summary>
    public interface ITopBarValue
    {
        string ValueName { get; set; }
        Visibility ValueVisibility { get; set; }
    }
}
