/*
 * Edit field for a context menu value, bound to the item data, that keeps the data's CanClose flag
 * in step with WPF validation errors. The constructor passes rangeRule to the data's Advice and
 * hooks the field's validation error event. Errors block closing, Escape reverts the value and
 * closes, Enter closes only when the text is valid, and losing focus commits the text only when it
 * is valid.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Windows;

namespace Lornevia.MenuManagement.Menu
{
    public partial class ContextEditField : UserControl, IMenuItem
    {
        /// <summary>
        /// Initializes a new instance of the ContextEditField class
        /// </summary>
        /// <param name="menuSystem"></param>
        /// <param name="menuItemData"></param>
        public ContextEditField(IMenuSystem menuSystem, IMenuItemData menuItemData)
        {
            InitializeComponent();

            _menuSystem = menuSystem;
            DataContext = menuItemData;
            _menuItemData = menuItemData;
            // Passes the XAML-declared rangeRule to the item data's Advice.
            menuItemData.Advice(rangeRule);

            Validation.AddErrorHandler(contextEditField, ContextEditFieldValidationError);
        }

        #region Private member variables

        private readonly IMenuSystem _menuSystem;
        private readonly IMenuItemData _menuItemData;

        /// <summary>
        /// Number of validation errors currently reported on the field; CanClose becomes true again
        /// only after it drops back to zero.
        /// </summary>
        private int _errorCount;

        #endregion

        #region Event handler

        private void ContextEditFieldValidationError(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    _errorCount++;
                    _menuItemData.CanClose = false;
                    break;
                case ValidationErrorEventAction.Removed:
                    _errorCount--;
                    // The count is clamped at zero, so a Removed without a matching Added cannot
                    // leave it negative and block closing.
                    if (_errorCount <= 0)
                    {
                        _menuItemData.CanClose = true;
                        _errorCount = 0;
                    }
                    break;
            }

            // Once an owner panel is set, it mirrors the item's closability.
            if (_ownerPanel != null)
            {
                _ownerPanel.CanClose = _menuItemData.CanClose;
            }
        }

        private void ContextEditFieldKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ((ContextMenuItemData) _menuItemData).Value = _menuItemData.GetValue();
                    _menuItemData.CanClose = true;
                    _menuSystem.CloseContextAreas();
                    break;
                case Key.Enter:
                    if (_menuItemData.CanClose)
                    {
                        _menuSystem.CloseContextAreas();
                    }
                    break;
            }
        }

        #endregion

        #region IMenuItem

        private IMenuItemPanel _ownerPanel;

        public IMenuItemPanel OwnerPanel
        {
            get { return _ownerPanel; }
            set { _ownerPanel = value; }
        }

        public bool ContextVisible
        {
            get { return (Visibility == Visibility.Visible); }
            set { }
        }

        public bool CanClose
        {
            get { return _menuItemData.CanClose; }
            set { _menuItemData.CanClose = value; }
        }

        #endregion IMenuItem

        /// <summary>
        /// Send value from edit field to parameter value when focus is lost, but not if content is invalid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextEditFieldLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_menuItemData.CanClose)
            {
                _menuItemData.SetValue();
            }
        }


        public void SetKeyboardFocus()
        {
            contextEditField.SelectAll();
            Keyboard.Focus(contextEditField);
        }
    }
}
