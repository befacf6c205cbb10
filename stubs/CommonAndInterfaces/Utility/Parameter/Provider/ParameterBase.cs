// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter base (the real library is not available).
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// A named parameter with a value and attributes. Both the host's parameter server and a
    /// component's ParameterProvider keep their parameters as ParameterBase objects, and the
    /// server hands them out as ValueChangeEventArgs.parameterObject.
    /// </summary>
    public class ParameterBase
    {
        private const int AttributeMissing = 1;

        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();
        private object _value;

        /// <summary>Raised after the value was set, by whatever means.</summary>
        internal event Action<ParameterBase> ValueChanged;

        /// <summary>Raised after SetAttribute_r stored an attribute.</summary>
        internal event Action<ParameterBase, string, object> AttributeChanged;

        public string Name { get; protected set; }

        internal object ObjectValue
        {
            get { return _value; }
        }

        /// <summary>Stores the value converted to the parameter's own type.</summary>
        internal void SetObjectValue(object value)
        {
            _value = ConvertValue(value);
            ValueChanged?.Invoke(this);
        }

        protected virtual object ConvertValue(object value)
        {
            return value;
        }

        /// <summary>A copy of the attributes, safe to enumerate while others change them.</summary>
        internal List<KeyValuePair<string, object>> GetAttributes()
        {
            lock (_attributes)
            {
                return new List<KeyValuePair<string, object>>(_attributes);
            }
        }

        /// <summary>status is 0 when the attribute exists, even with a null value.</summary>
        public void GetAttribute_r(string name, out object value, out int status, out string reason)
        {
            bool found;
            lock (_attributes)
            {
                found = _attributes.TryGetValue(name, out value);
            }
            status = found ? 0 : AttributeMissing;
            reason = found ? "" : "Parameter " + Name + " has no attribute " + name;
        }

        public void SetAttribute_r(string name, object value, out int status, out string reason)
        {
            lock (_attributes)
            {
                _attributes[name] = value;
            }
            status = 0;
            reason = "";
            AttributeChanged?.Invoke(this, name, value);
        }
    }
}
