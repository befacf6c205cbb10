// Stand-in for the maker's Lornevia.CommonAndInterfaces double parameter proxy (the real library is not available).
using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class DoubleParameterProxy : ParameterProxy
    {
        public void Set(double value)
        {
            base.Set(value);
        }

        /// <summary>The last value received, as double.</summary>
        public double GetValue()
        {
            return Convert.ToDouble(CurrentValue, CultureInfo.InvariantCulture);
        }
    }
}
