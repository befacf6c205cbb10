using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A menu button parameter holding a string (XML type "string").
    /// </summary>
    public class StringDisplayButtonParameter : DisplayButtonParameter
    {
        private readonly StringParameterProxy _parameter;

        public StringDisplayButtonParameter(IButtonParameter parent, StringParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
            : base(parent, parameter, parameterNode, locator)
        {
            _parameter = parameter;
        }

        public override string ParameterType
        {
            get { return "string"; }
        }

        public override string Value
        {
            get { return base.Value; }
            set
            {
                // An unchanged value is not written again, as the list writes it back on every update.
                if (value == Value)
                    return;

                base.Value = value;
                _parameter.Set(value);
            }
        }

        /// <summary>
        /// Only a list can step a string.
        /// </summary>
        public override void Increment(Accelerate accelerate)
        {
            if (List != null)
                List.Increment();
        }

        public override void Decrement(Accelerate accelerate)
        {
            if (List != null)
                List.Decrement();
        }

        public override void DoCommand()
        {
            if (CommandText != null)
                _parameter.Set(CommandText);
        }

        /// <summary>
        /// A list decides from its index; a pressedValue pair keeps the pressed state it set;
        /// otherwise Normal.
        /// </summary>
        protected override void CheckMinMax()
        {
            if (!CheckListMinMax(false) && !(PressedValues != null && PressedValues.Length == 2))
                PlusMinusState = PlusMinusState.Normal;
        }

        protected override string GetParameterText(object parameterValue)
        {
            return parameterValue.ToString();
        }

        protected override object MultiplyWithFactor(object parameterValue)
        {
            return parameterValue;
        }
    }
}
