using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding an int (XML type "int").
    /// </summary>
    public class IntDisplayButtonParameter : DisplayButtonParameter
    {
        private readonly IntParameterProxy _parameter;

        public IntDisplayButtonParameter(IButtonParameter parent, IntParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
            _parameter = parameter;
        }

        public override string ParameterType
        {
            get { return "int"; }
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
                int serverValue = (int) Math.Round(newValue / MultiplyFactor);
                if (ParameterValue != null && serverValue == ServerValue)
                    return;

                base.Value = value;
                _parameter.Set(serverValue);
            }
        }

        /// <summary>
        /// The value in server units, as the server sent it.
        /// </summary>
        private int ServerValue
        {
            get { return (int) Math.Round(Convert.ToDouble(ParameterValue) / MultiplyFactor); }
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

            double newValue = Math.Round((Convert.ToDouble(ParameterValue) + step) / MultiplyFactor);
            if (MinimumValue != null)
                newValue = Math.Max(newValue, Convert.ToDouble(MinimumValue, NumberFormatInfo.InvariantInfo));
            if (MaximumValue != null)
                newValue = Math.Min(newValue, Convert.ToDouble(MaximumValue, NumberFormatInfo.InvariantInfo));
            if ((int) newValue == ServerValue)
                return;

            IsClicked = true;
            _parameter.Set((int) newValue);

            // While free running our own echoes are ignored, so the shown value is refreshed here.
            if (FreeRunning)
            {
                ParameterValue = MultiplyWithFactor((int) newValue);
                displayValueWithoutUnit = Unit != null ? Unit.DisplayValueWithoutUnit(ParameterValue) :
                    OutputFormat != null ? ((double) ParameterValue).ToString(OutputFormat, NumberFormatInfo.InvariantInfo) : GetParameterText(ParameterValue);
                CheckMinMax();
                NotifyChanges();
            }
        }

        public override void DoCommand()
        {
            if (CommandText != null)
                _parameter.Set(Int32.Parse(CommandText, NumberFormatInfo.InvariantInfo));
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
        /// Without a factor or format the value stays an int, so list and map keys match it;
        /// otherwise it becomes a double, as the format needs.
        /// </summary>
        protected override object MultiplyWithFactor(object parameterValue)
        {
            if (MultiplyFactor == 1 && OutputFormat == null)
                return parameterValue;

            return Convert.ToDouble(parameterValue) * MultiplyFactor;
        }
    }
}
