/*
 * Lists the four kinds of alarm button: track, bottom, object and depth.
 */
namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    public enum SaAlarmButtonType
    {
        Track,
        Bottom,
        Object,
        Depth,
    }
}
