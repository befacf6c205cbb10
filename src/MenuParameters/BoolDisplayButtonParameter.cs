using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding a bool as the int 0 or 1 (XML type "bool").
    /// </summary>
    public class BoolDisplayButtonParameter : DisplayButtonParameter
    {
        private readonly IntParameterProxy _parameter;

        public BoolDisplayButtonParameter(IButtonParameter parent, IntParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
            _parameter = parameter;
        }

        public override string ParameterType
        {
            get { return "bool"; }
        }

        /// <summary>
        /// Takes "1" or "0"; any other text is ignored.
        /// </summary>
        public override string Value
        {
            get { return base.Value; }
            set
            {
                // An unchanged value is not written again, as the list writes it back on every update.
                if ((value != "1" && value != "0") || value == Value)
                    return;

                base.Value = value;
                _parameter.Set(value == "1" ? 1 : 0);
            }
        }

        public override void Increment(Accelerate accelerate)
        {
            if (List != null)
                List.Increment();
            else
                Value = "1";
        }

        public override void Decrement(Accelerate accelerate)
        {
            if (List != null)
                List.Decrement();
            else
                Value = "0";
        }

        public override void DoCommand()
        {
            if (CommandText != null)
                _parameter.Set(Int32.Parse(CommandText, NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// A list decides from its index; a pressedValue pair keeps the pressed state it set;
        /// otherwise 0 presses the left (minus) side and any other value the right (plus) side.
        /// </summary>
        protected override void CheckMinMax()
        {
            if (CheckListMinMax(true) || (PressedValues != null && PressedValues.Length == 2))
                return;

            PlusMinusState = Convert.ToInt32(ParameterValue) == 0 ? PlusMinusState.MinValueIsBool : PlusMinusState.MaxValueIsBool;
        }

        protected override string GetParameterText(object parameterValue)
        {
            return Convert.ToInt32(parameterValue) == 0 ? "0" : "1";
        }

        protected override object MultiplyWithFactor(object parameterValue)
        {
            return parameterValue;
        }
    }
}
