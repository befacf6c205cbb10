using System.Collections.Generic;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// The mode list and the selected mode, as BottomBarData passes them on from the
    /// WindowManager/ModeControl/SelectedMode parameter.
    /// </summary>
    public interface IBottomBarModes
    {
        void Add(List<string> modeNames);
        void Add(string modeName);
        void Clear();
        void Select(string modeName);
    }
}
