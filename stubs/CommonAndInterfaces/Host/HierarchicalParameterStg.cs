// Stand-in for the host's configuration storage (the real host is not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// An in-memory key tree: values set by the host, and Clone giving the storage below a key.
    /// </summary>
    public class HierarchicalParameterStg : IHierarchicalParameterStg
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, HierarchicalParameterStg> _keys = new Dictionary<string, HierarchicalParameterStg>();

        public void SetValue(string key, object value)
        {
            _values[key] = value;
        }

        public bool GetValue(string key, bool defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Convert.ToBoolean(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public string GetValue(string key, string defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        /// <summary>
        /// The storage below the key, made empty the first time.
        /// </summary>
        public IHierarchicalParameterStg Clone(string key)
        {
            HierarchicalParameterStg subKey;
            if (!_keys.TryGetValue(key, out subKey))
            {
                subKey = new HierarchicalParameterStg();
                _keys[key] = subKey;
            }
            return subKey;
        }
    }
}
