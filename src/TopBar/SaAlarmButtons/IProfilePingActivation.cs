/*
 * Named ping profile with an active flag; its activation event hands handlers an
 * IProfilePingActivation.
 */
namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    public delegate void OnProfileActivationEventHandler(IProfilePingActivation profilePingActivation);

    public interface IProfilePingActivation
    {
        event OnProfileActivationEventHandler OnProfileActivation;

        string PingName { get; set; }
        bool IsActive { get; set; }
    }
}
