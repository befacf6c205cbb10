// Stand-in for the host's global display service (the real host is not available).
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// The display units the host added, by name.
    /// </summary>
    public class GlobalDisplayCtrl : IGlobalDisplayCtrl
    {
        private readonly Dictionary<string, object> _units = new Dictionary<string, object>();

        public void AddUnit(string unitName, object unit)
        {
            _units[unitName] = unit;
        }

        public void GetUnitPtr(string unitName, out object unit)
        {
            _units.TryGetValue(unitName, out unit);
        }
    }
}
