// Stand-in for the host's position objects adapter (the real host is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// The host reports a position object (by id) entering or leaving alarm; each raises its event.
    /// </summary>
    public class PositionObjectsAdapter : IPositionObjectsAdapter
    {
        public event Action<int> OnObjectEnteredAlarm;
        public event Action<int> OnObjectLeftAlarm;

        public void EnterAlarm(int objectId)
        {
            OnObjectEnteredAlarm?.Invoke(objectId);
        }

        public void LeaveAlarm(int objectId)
        {
            OnObjectLeftAlarm?.Invoke(objectId);
        }
    }
}
