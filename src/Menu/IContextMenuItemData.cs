using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// What a value button needs to fill its pop-up: an edit field, a list, apply-to-all.
    /// </summary>
    public interface IContextMenuItemData
    {
        Control ParentControl { get; set; }
        bool HasEditField { get; }
        bool HasApplyToAll { get; }
        ObservableCollection<IParameterShowValues> ListItems { get; }
    }
}
