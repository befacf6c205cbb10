/*
 * Holds the state of a button parameter as one set of values, filled once by the constructor and
 * passed to IParameterUser.OnParameterChanged. EnableParameter, for one, sends Visible true,
 * InputStatus OK, empty texts and false flags, and varies only Enabled and SelectedIndex.
 */
using System;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Carries the state of a parameter shown on a menu button.
    /// </summary>
    public class ButtonParameterEventArgs : EventArgs
    {
        public bool Visible { get; private set; }
        public bool Enabled { get; private set; }
        public bool Locked { get; private set; }
        public bool Blink { get; private set; }
        /// <summary>
        /// OK is 0, the same as UpdateFromServer and InputStateOk, so it is also the enum's
        /// default.
        /// </summary>
        public InputStatus InputStatus { get; private set; }
        public string Value { get; private set; }
        public string Unit { get; private set; }
        /// <summary>
        /// EnableParameter sends 100 plus its index here, which keeps its states apart from list
        /// indexes.
        /// </summary>
        public int SelectedIndex { get; private set; }
        public PlusMinusState PlusMinus { get; private set; }
        public bool IsDefaultValue { get; private set; }
        public bool ChangedSign { get; private set; }
        public bool ApplyToAll { get; private set; }
        public string TitleTail { get; private set; }

        /// <summary>
        /// Each argument is stored in the property of the same name, in the order listed, and
        /// nothing is checked, so null strings stay null.
        /// </summary>
        public ButtonParameterEventArgs(bool visible, bool enabled, bool locked, bool blink, InputStatus inputStatus,
                                        string value, string unit, int selectedIndex, PlusMinusState plusMinus,
                                        bool isDefaultValue, bool changedSign, bool applyToAll, string titleTail)
        {
            Visible = visible;
            Enabled = enabled;
            Locked = locked;
            Blink = blink;
            InputStatus = inputStatus;
            Value = value;
            Unit = unit;
            SelectedIndex = selectedIndex;
            PlusMinus = plusMinus;
            IsDefaultValue = isDefaultValue;
            ChangedSign = changedSign;
            ApplyToAll = applyToAll;
            TitleTail = titleTail;
        }
    }
}
