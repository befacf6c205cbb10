using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    /// <summary>
    /// The position objects (tracks) in alarm, as the position objects adapter reports them. Every
    /// change raises OnAlarmStateChanged with whether any object is still in alarm.
    /// </summary>
    public class AlarmList : IAlarmList
    {
        private readonly List<int> _objectsInAlarm = new List<int>();

        public AlarmList(IPositionObjectsAdapter positionObjectsAdapter)
        {
            positionObjectsAdapter.OnObjectEnteredAlarm += ObjectEnteredAlarm;
            positionObjectsAdapter.OnObjectLeftAlarm += ObjectLeftAlarm;
        }

        public event AlarmStateChangedDataEventHandler OnAlarmStateChanged;

        public bool HasAlarm
        {
            get { return _objectsInAlarm.Count > 0; }
        }

        /// <summary>
        /// Acknowledges the object that has been in alarm longest.
        /// </summary>
        public void RemoveAlarmObject()
        {
            if (HasAlarm)
            {
                _objectsInAlarm.RemoveAt(0);
            }
        }

        private void ObjectEnteredAlarm(int objectId)
        {
            if (!_objectsInAlarm.Contains(objectId))
            {
                _objectsInAlarm.Add(objectId);
            }
            OnAlarmStateChanged?.Invoke(HasAlarm);
        }

        private void ObjectLeftAlarm(int objectId)
        {
            _objectsInAlarm.Remove(objectId);
            OnAlarmStateChanged?.Invoke(HasAlarm);
        }
    }
}
