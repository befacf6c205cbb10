// Stand-in for the maker's Lornevia.CommonAndInterfaces 64-bit integer parameter proxy (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class LongLongParameterProxy : ParameterProxy
    {
        public void Set(long value)
        {
            base.Set(value);
        }

        /// <summary>The last value received, as long.</summary>
        public long GetValue()
        {
            return Convert.ToInt64(CurrentValue, CultureInfo.InvariantCulture);
        }
    }
}
