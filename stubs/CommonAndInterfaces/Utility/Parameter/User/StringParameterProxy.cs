// Stand-in for the maker's Lornevia.CommonAndInterfaces string parameter proxy (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class StringParameterProxy : ParameterProxy, IStringParameterProxy
    {
        public void Set(string value)
        {
            base.Set(value);
        }

        /// <summary>The last value received, as string.</summary>
        public string GetValue()
        {
            return Convert.ToString(CurrentValue, CultureInfo.InvariantCulture);
        }
    }
}
