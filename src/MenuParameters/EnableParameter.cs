using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// An EnableParameter node of a menu item: it describes a parameter as a Parameter node does,
    /// and the item is enabled while that parameter's value is non-zero ("1" for bool).
    /// </summary>
    public class EnableParameter : IEnableParameter, IParameterUser
    {
        /// <summary>
        /// For telling our users that the enabled state may have changed
        /// </summary>
        /// <param name="sender">This enable parameter</param>
        /// <param name="e">The state, with Enabled set</param>
        private delegate void ParameterChanged(object sender, ButtonParameterEventArgs e);

        private event ParameterChanged OnParameterChanged;

        private readonly IDisplayButtonParameter _parameter;

        /// <summary>
        /// The item keys its enable states by SelectedIndex. List indexes stay below 100 and
        /// CheckBlinking ignores 100 and up, so enable parameters are numbered from 100.
        /// </summary>
        private readonly int _selectedIndex;

        public EnableParameter(XmlNode enableParameterNode, IServiceLocator locator, int index)
        {
            _selectedIndex = 100 + index;
            _parameter = ParameterHelperMethods.MakeParameter(this, enableParameterNode, locator);
        }

        private bool Enabled
        {
            get
            {
                double value;
                return _parameter != null &&
                       Double.TryParse(_parameter.Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out value) &&
                       value != 0;
            }
        }

        public void Advice(IParameterUser parameterUser)
        {
            // The current state is sent straight away, as a display parameter does.
            OnParameterChanged += parameterUser.OnParameterChanged;
            NotifyChanges();
        }

        /// <summary>
        /// The inner parameter changed: our users get the enabled state with us as the sender.
        /// </summary>
        void IParameterUser.OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            NotifyChanges();
        }

        private void NotifyChanges()
        {
            if (OnParameterChanged != null)
            {
                OnParameterChanged(this, new ButtonParameterEventArgs(true, Enabled, false, false, InputStatus.OK, "", "",
                                                                      _selectedIndex, PlusMinusState.Normal, false,
                                                                      false, false, ""));
            }
        }
    }
}
