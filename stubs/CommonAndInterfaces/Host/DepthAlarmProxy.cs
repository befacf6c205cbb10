// Stand-in for the host's depth alarm proxy service (the real host is not available).
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Returns the alarm adapter it was given.
    /// </summary>
    public class DepthAlarmProxy : IDepthAlarmProxy
    {
        private readonly ISaAlarmAdapter _saAlarmAdapter;

        public DepthAlarmProxy(ISaAlarmAdapter saAlarmAdapter)
        {
            _saAlarmAdapter = saAlarmAdapter;
        }

        public ISaAlarmAdapter SaAlarmAdapter()
        {
            return _saAlarmAdapter;
        }
    }
}
