// Stand-in for the maker's Lornevia.CommonAndInterfaces delegating provider parameter (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DelegatingParameter
{
    /// <summary>
    /// A provider parameter whose value stays with its owner: it is read and written through the
    /// two delegates given to Initialize.
    /// </summary>
    public class DelegatingStringParameter : ParameterBase
    {
        private Func<string> _getValue;
        private Action<string> _setValue;

        public DelegatingStringParameter Initialize(string name, string description, Func<string> getValue,
                                                    Action<string> setValue)
        {
            Name = name;
            Description = description;
            _getValue = getValue;
            _setValue = setValue;
            return this;
        }

        internal override object ObjectValue
        {
            get { return _getValue(); }
        }

        protected override void StoreValue(object value)
        {
            _setValue((string) value);
        }

        protected override object ConvertValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
