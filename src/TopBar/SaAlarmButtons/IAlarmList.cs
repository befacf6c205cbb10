/*
 * Alarm source exposing HasAlarm and raising OnAlarmStateChanged with the new alarm flag.
 */
namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    public delegate void AlarmStateChangedDataEventHandler(bool isAlarm);
    
    public interface IAlarmList
    {
        event AlarmStateChangedDataEventHandler OnAlarmStateChanged;
        bool HasAlarm { get; }

        void RemoveAlarmObject();
    }
}
