using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The common part of the menu button parameters holding a number: an int, a 64-bit integer
    /// or a double, written through the typed proxy as the proxy's own type.
    /// </summary>
    public abstract class NumericDisplayButtonParameter : DisplayButtonParameter
    {
        private readonly ParameterProxy _parameter;
        private readonly Type _valueType;

        protected NumericDisplayButtonParameter(IButtonParameter parent, ParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator, Type valueType)
            : base(parent, parameter, parameterNode, locator)
        {
            _parameter = parameter;
            _valueType = valueType;
        }

        /// <summary>
        /// Whole numbers are rounded to the server's unit; a double is kept as it is.
        /// </summary>
        private bool IsWhole
        {
            get { return _valueType != typeof(double); }
        }

        private double ToServerUnits(double value)
        {
            return IsWhole ? Math.Round(value / MultiplyFactor) : value / MultiplyFactor;
        }

        private void Set(double serverValue)
        {
            _parameter.Set(Convert.ChangeType(serverValue, _valueType, NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Takes the shown (multiplied) value as invariant text and writes it in server units.
        /// </summary>
        public override string Value
        {
            get { return base.Value; }
            set
            {
                double newValue;
                if (!Double.TryParse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out newValue))
                    return;

                // The list and the parameter write the current value back on every update, so an
                // unchanged value is not written again.
                double serverValue = ToServerUnits(newValue);
                if (ParameterValue != null && serverValue == ServerValue)
                    return;

                base.Value = value;
                Set(serverValue);
            }
        }

        /// <summary>
        /// The value in server units, as the server sent it.
        /// </summary>
        private double ServerValue
        {
            get { return ToServerUnits(Convert.ToDouble(ParameterValue)); }
        }

        public override void Increment(Accelerate accelerate)
        {
            if (List != null)
                List.Increment();
            else
                Step(GetStep(), accelerate);
        }

        public override void Decrement(Accelerate accelerate)
        {
            if (List != null)
                List.Decrement();
            else
                Step(-GetStep(), accelerate);
        }

        /// <summary>
        /// Steps the value by the accelerated step, within Minimum and Maximum.
        /// </summary>
        private void Step(double step, Accelerate accelerate)
        {
            SetAccelerate(accelerate, ref step);
            if (ParameterValue == null)
                return;

            double newValue = ToServerUnits(Convert.ToDouble(ParameterValue) + step);
            if (MinimumValue != null)
                newValue = Math.Max(newValue, Convert.ToDouble(MinimumValue, NumberFormatInfo.InvariantInfo));
            if (MaximumValue != null)
                newValue = Math.Min(newValue, Convert.ToDouble(MaximumValue, NumberFormatInfo.InvariantInfo));
            if (newValue == ServerValue)
                return;

            IsClicked = true;
            Set(newValue);

            // While free running our own echoes are ignored, so the shown value is refreshed here.
            if (FreeRunning)
            {
                ParameterValue = MultiplyWithFactor(Convert.ChangeType(newValue, _valueType));
                displayValueWithoutUnit = Unit != null ? Unit.DisplayValueWithoutUnit(ParameterValue) :
                    OutputFormat != null ? ((double) ParameterValue).ToString(OutputFormat, NumberFormatInfo.InvariantInfo) : GetParameterText(ParameterValue);
                CheckMinMax();
                NotifyChanges();
            }
        }

        public override void DoCommand()
        {
            if (CommandText != null)
                Set(Double.Parse(CommandText, NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// A list decides from its index; a pressedValue pair keeps the pressed state it set;
        /// otherwise MinValue or MaxValue at the limits (in server units) and Normal between.
        /// </summary>
        protected override void CheckMinMax()
        {
            if (CheckListMinMax(false) || (PressedValues != null && PressedValues.Length == 2))
                return;

            double value = ServerValue;
            if (MinimumValue != null && value <= Convert.ToDouble(MinimumValue, NumberFormatInfo.InvariantInfo))
                PlusMinusState = PlusMinusState.MinValue;
            else if (MaximumValue != null && value >= Convert.ToDouble(MaximumValue, NumberFormatInfo.InvariantInfo))
                PlusMinusState = PlusMinusState.MaxValue;
            else
                PlusMinusState = PlusMinusState.Normal;
        }

        protected override string GetParameterText(object parameterValue)
        {
            return Convert.ToString(parameterValue, NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Without a factor or format a whole number keeps its type, so list and map keys match
        /// it; otherwise it becomes a double, as the format needs.
        /// </summary>
        protected override object MultiplyWithFactor(object parameterValue)
        {
            if (IsWhole && MultiplyFactor == 1 && OutputFormat == null)
                return parameterValue;

            return Convert.ToDouble(parameterValue) * MultiplyFactor;
        }
    }
}
