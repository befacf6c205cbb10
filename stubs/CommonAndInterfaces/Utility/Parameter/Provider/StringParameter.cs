// Stand-in for the maker's Lornevia.CommonAndInterfaces string provider parameter (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    public class StringParameter : ParameterBase
    {
        public StringParameter Initialize(string name, string description, string defaultValue)
        {
            Name = name;
            SetObjectValue(defaultValue);
            return this;
        }

        public string Value
        {
            get { return (string) ObjectValue; }
        }

        /// <summary>
        /// The owner's own change: the provider's subscribers hear it, but no ParameterChanged is
        /// raised, so an owner may call this from its ParameterChanged handler.
        /// </summary>
        public void Update(string value)
        {
            SetObjectValue(value);
        }

        protected override object ConvertValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
