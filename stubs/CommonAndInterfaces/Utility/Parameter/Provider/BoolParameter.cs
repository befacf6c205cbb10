// Stand-in for the maker's Lornevia.CommonAndInterfaces boolean provider parameter (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    public class BoolParameter : ParameterBase
    {
        public BoolParameter Initialize(string name, string description, bool initialValue)
        {
            Name = name;
            SetObjectValue(initialValue);
            return this;
        }

        /// <summary>
        /// Setting it here tells the provider's subscribers but raises no ParameterChanged: that
        /// event is for writes from outside, through the provider.
        /// </summary>
        public bool Value
        {
            get { return Convert.ToBoolean(ObjectValue, CultureInfo.InvariantCulture); }
            set { SetObjectValue(value); }
        }

        protected override object ConvertValue(object value)
        {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
