/*
 * Validation rule that checks edited text against numeric Min and Max limits and picks how to
 * parse from the runtime type of Min. OnParameterValidationChanged updates those limits from
 * parameter validation events, and it negates and swaps them when the sending parameter has
 * ChangeSign set.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
    public class NumberRangeRule : ValidationRule, IParameterValidationUser
    {
        public object Min { get; set; }
        public object Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // If either limit is unset, every input passes.
            if (Min == null || Max == null)
            {
                return new ValidationResult(true, null);
            }

            var s = ((string)value);
            if (s != null && s.Contains("+"))
            {
                // Both parsers below would otherwise accept a leading '+'.
                return new ValidationResult(false, "Number should not contain +");
            }

            // Only a boxed Double or Int32 Min is checked; any other type lets the input through.
            switch (Min.GetType().Name)
            {
                case "Double":
                    double d;
                    try
                    {
                        // Doubles parse with the invariant culture, so '.' is the decimal point;
                        // Int32.TryParse below uses the current culture.
                        if (!Double.TryParse((string)value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out d))
                        {
                            return new ValidationResult(false, "Invalid double number format");
                        }
                        if (d < (double)Min || d > (double)Max)
                        {
                            return new ValidationResult(false, String.Format("Number out of range ({0}-{1})", Min, Max));
                        }
                    }
                    catch (Exception e)
                    {
                        return new ValidationResult(false, String.Format("Invalid double number format: {0}", e.Message));
                    }
                    break;

                case "Int32":
                    Int32 i;

                    try
                    {
                        if (!Int32.TryParse((string)value, out i))
                        {
                            return new ValidationResult(false, "Invalid integer number format");
                        }
                        // Both bounds are inclusive: with Min 0 and Max 10, the inputs 0 and 10
                        // pass and 11 fails.
                        if (i < (int)Min || i > (int)Max)
                        {
                            return new ValidationResult(false, String.Format("Number out of range ({0}-{1})", Min, Max));
                        }
                    }
                    catch (Exception e)
                    {
                        return new ValidationResult(false, String.Format("Invalid integer number format: {0}", e.Message));
                    }
                    break;
            }
            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Update range limits when the parameter validation changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnParameterValidationChanged(object sender, ParameterValidationEventArgs e)
        {
            bool changeSign = false;

            IDisplayButtonParameter parameter = sender as IDisplayButtonParameter;
            if (parameter != null)
            {
                changeSign = parameter.ChangeSign;
            }
            // If either bound in the event is null, the previous limits stay in place.
            if (e.Maximum != null && e.Minimum != null)
            {
                // A sign change mirrors the range: minimum 0 and maximum 50 become Min -50 and Max
                // 0. Both are stored as double, so the Double branch applies afterwards.
                if (changeSign)
                {
                    Max = Convert.ToDouble(e.Minimum, NumberFormatInfo.InvariantInfo)*(-1);
                    Min = Convert.ToDouble(e.Maximum, NumberFormatInfo.InvariantInfo)*(-1);
                }
                else
                {
                    Min = e.Minimum;
                    Max = e.Maximum;
                }
            }
        }
    }
}
