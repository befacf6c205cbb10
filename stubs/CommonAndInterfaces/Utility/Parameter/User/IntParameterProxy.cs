// Stand-in for the maker's Lornevia.CommonAndInterfaces integer parameter proxy (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class IntParameterProxy : ParameterProxy
    {
        public void Set(int value)
        {
            base.Set(value);
        }

        /// <summary>The last value received, as int.</summary>
        public int GetValue()
        {
            return Convert.ToInt32(CurrentValue, CultureInfo.InvariantCulture);
        }
    }
}
