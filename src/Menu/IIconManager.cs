/*
 * Holds an on/off icon setting and takes IIconUser objects through AdviceUseIcon.
 */
namespace Lornevia.MenuManagement.Menu
{
    public interface IIconManager
    {
        bool UseIcon { set; get; }

        void AdviceUseIcon(IIconUser iconUser);
    }
}
