// Stand-in for the host's process proxy manager service (the real host is not available).
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Returns the alarm adapter and the position objects adapter it was given.
    /// </summary>
    public class ProcessProxyManager : IProcessProxyManager
    {
        private readonly ISaAlarmAdapter _saAlarmAdapter;
        private readonly IPositionObjectsAdapter _positionObjectsAdapter;

        public ProcessProxyManager(ISaAlarmAdapter saAlarmAdapter, IPositionObjectsAdapter positionObjectsAdapter)
        {
            _saAlarmAdapter = saAlarmAdapter;
            _positionObjectsAdapter = positionObjectsAdapter;
        }

        public ISaAlarmAdapter SaAlarmAdapter()
        {
            return _saAlarmAdapter;
        }

        public IPositionObjectsAdapter PositionObjectsAdapter()
        {
            return _positionObjectsAdapter;
        }
    }
}
