// Stand-in for the maker's Lornevia.CommonAndInterfaces state storage (the real library is not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// An in-memory key tree. A ParamStg made from another ParamStg (or from a key that OpenKey
    /// returned) reads and writes the same key; made from anything else it starts an empty tree.
    /// </summary>
    public class ParamStg : IParamStg
    {
        private readonly Dictionary<string, object> _values;
        private readonly Dictionary<string, ParamStg> _keys;

        public ParamStg(object stateContext)
        {
            var other = stateContext as ParamStg;
            _values = other != null ? other._values : new Dictionary<string, object>();
            _keys = other != null ? other._keys : new Dictionary<string, ParamStg>();
        }

        /// <summary>
        /// The sub-key of that name, made empty the first time.
        /// </summary>
        public object OpenKey(string key)
        {
            ParamStg subKey;
            if (!_keys.TryGetValue(key, out subKey))
            {
                subKey = new ParamStg(null);
                _keys[key] = subKey;
            }
            return subKey;
        }

        public bool GetBoolValue(string key, bool defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Convert.ToBoolean(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetBoolValue(string key, bool value)
        {
            _values[key] = value;
        }

        public int GetLongValue(string key, int defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetLongValue(string key, int value)
        {
            _values[key] = value;
        }

        public string GetStrValue(string key, string defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetStrValue(string key, string value)
        {
            _values[key] = value;
        }
    }
}
