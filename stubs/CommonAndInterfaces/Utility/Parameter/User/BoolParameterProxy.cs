// Stand-in for the maker's Lornevia.CommonAndInterfaces boolean parameter proxy (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class BoolParameterProxy : ParameterProxy
    {
        public void Set(bool value)
        {
            base.Set(value);
        }

        /// <summary>The last value received, as bool.</summary>
        public bool GetValue()
        {
            return Convert.ToBoolean(CurrentValue, CultureInfo.InvariantCulture);
        }
    }
}
