// Stand-in for the maker's Lornevia.CommonAndInterfaces SA alarm state enum (the real library is not available).
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum SaAlarmState
    {
        Disabled,
        Enabled,
        Alarm
    }
}
