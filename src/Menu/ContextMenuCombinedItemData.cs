/*
 * Extends the context menu item so one item shows a list parameter in its center and steps a
 * second, separate parameter with its left and right buttons. InitLoad reads the Button,
 * LeftButton and RightButton XML nodes before the base loading runs, recording both parameter
 * names and building the left/right parameter. Incoming change events are routed by the sender's
 * name: the list parameter updates value and list state, the left/right parameter updates the
 * pressed state of the step buttons, and every event also updates enabled state. The selected
 * value picks each side button's icon and margin factor, so icons and margins are recomputed
 * whenever that selection changes.
 */
using System.Windows;
using System.Windows.Media;

using System.Xml;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
    public class ContextMenuCombinedItemData : ContextMenuItemData
    {

        /// <summary>
        /// Maps a parameter value to the left button's icon; created in InitLoad from the
        /// LeftButton node and read by SetIcons and the margin calculations.
        /// </summary>
        private IconSelection _leftButtonIconSelection;
        private IconSelection _rightButtonIconSelection;

        /// <summary>
        /// Parameter stepped by Increment and Decrement; stays null when the Button node has no
        /// ParameterLeftRight child, which makes both methods do nothing.
        /// </summary>
        private IDisplayButtonParameter _leftRightParameter;

        /// <summary>
        /// Names compared against the sender's name in OnParameterChanged to tell which parameter
        /// raised an event; filled from the name attributes in InitLoad.
        /// </summary>
        string _parameterListName = "";
        string _parameterLeftRightName = "";

        public ContextMenuCombinedItemData(IParamStg stateStorage, IMenuSystem menuSystem, MenuItemSizes menuItemSizes, bool isThreePartite)
            : base(stateStorage, menuSystem, menuItemSizes, isThreePartite)
        {
        }

        /// <summary>
        /// Steps the left/right parameter instead of the item's main parameter, passing the
        /// accelerate value through unchanged.
        /// </summary>
        public override void Increment(Accelerate accelerate)
        {
            if (_leftRightParameter != null)
            {
                _leftRightParameter.Increment(accelerate);
            }
        }

        public override void Decrement(Accelerate accelerate)
        {
            if (_leftRightParameter != null)
            {
                _leftRightParameter.Decrement(accelerate);
            }
        }


        /// <summary>
        /// A sender that is not an IDisplayButtonParameter, or matches neither stored name, skips
        /// both branches, but EnableParameterChanged still runs for every event.
        /// </summary>
        public override void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            //check who is changed:
            var p = sender as IDisplayButtonParameter;
            if (p != null)
            {
                if (_parameterListName == p.Name)
                {
                    ContextListParameterChanged(sender, e);
                }
                else
                {
                    if (_parameterLeftRightName == p.Name)
                    {
                        LeftRightStateChanged(e);
                    }
                }
            }

            EnableParameterChanged(e);
        }

        protected override void IconSelection(ButtonParameterEventArgs e)
        {
            base.IconSelection(e);
            // The non-short-circuit | makes both selections update even when the left call already
            // returns true; icons and margins are refreshed only if either call returns true.
            if (_leftButtonIconSelection.SetSelection(e.Value) | _rightButtonIconSelection.SetSelection(e.Value))
            {
                SetIcons();
                // Margin is the item height times a factor chosen by the selected icon index, e.g.
                // height 40 with factor 0.25 gives a uniform margin of 10 on all sides.
                MarginThreePartiteLeft = new Thickness(ItemHeight * LeftButtonMarginSetting.GetMarginFactor(_leftButtonIconSelection.SelectedIndex));
                MarginThreePartiteRight = new Thickness(ItemHeight * RightButtonMarginSetting.GetMarginFactor(_rightButtonIconSelection.SelectedIndex));
            }

        }

        /// <summary>
        /// Runs before the base LoadData (it is called first in ContextMenuItemData.LoadData), so
        /// parameter names, icon selections and margin settings exist before list items and icons
        /// are set up; without a Button node nothing here is read.
        /// </summary>
        protected override void InitLoad(XmlNode menuItemNode, IServiceLocator locator)
        {
            var button = menuItemNode.SelectSingleNode("Button");

            if (button == null)
            {
                return;
            }
            var xmlParameterListNode = button.SelectSingleNode("ParameterList");
            var xmlParameterLeftRightNode = button.SelectSingleNode("ParameterLeftRight");
            _leftButtonIconSelection = new IconSelection(menuItemNode.SelectSingleNode("LeftButton"));
            _rightButtonIconSelection = new IconSelection(menuItemNode.SelectSingleNode("RightButton"));
            LeftButtonMarginSetting = new MarginSetting(menuItemNode.SelectSingleNode("LeftButton"));
            RightButtonMarginSetting = new MarginSetting(menuItemNode.SelectSingleNode("RightButton"));

            _parameterListName = XmlUtilites.GetXmlAttribute(xmlParameterListNode, "name");
            _parameterLeftRightName = XmlUtilites.GetXmlAttribute(xmlParameterLeftRightNode, "name");

            if (xmlParameterLeftRightNode != null)
            {
                // Built only when the node exists, which is what keeps Increment and Decrement as
                // no-ops otherwise.
                _leftRightParameter = ParameterHelperMethods.MakeParameter(this, xmlParameterLeftRightNode, locator);
            }

        }

        /// <summary>
        /// Called from LoadData only when the parameter list is non-empty; both side icons follow
        /// the main parameter's current value, and margins are left to InitializeMargins, which
        /// runs right after.
        /// </summary>
        protected override void SetIconSelection()
        {
            _leftButtonIconSelection.SetSelection(Parameter.Value);
            _rightButtonIconSelection.SetSelection(Parameter.Value);
            SetIcons();
        }

        /// <summary>
        /// Replaces the base version: the margin factors depend on the selected icon index, and the
        /// margin settings were already created in InitLoad, so the XML node is not read again.
        /// </summary>
        protected override void InitializeMargins(XmlNode menuItemNode)
        {
            MarginThreePartiteLeft = new Thickness(ItemHeight * LeftButtonMarginSetting.GetMarginFactor(_leftButtonIconSelection.SelectedIndex));

            MarginThreePartiteRight = new Thickness(ItemHeight * RightButtonMarginSetting.GetMarginFactor(_rightButtonIconSelection.SelectedIndex));
        }

        /// <summary>
        /// Side icon names come from the current selections rather than fixed XML attributes; each
        /// image is looked up as "MenuIcon" + name + "Normal" or "Disabled", and an entry that is
        /// not a DrawingImage gives null.
        /// </summary>
        protected override void SetIcons()
        {
            LeftButtonIconNormal = Application.Current.Resources["MenuIcon" + _leftButtonIconSelection.SelectedIcon + "Normal"] as DrawingImage;
            LeftButtonIconDisabled = Application.Current.Resources["MenuIcon" + _leftButtonIconSelection.SelectedIcon + "Disabled"] as DrawingImage;
            RightButtonIconNormal = Application.Current.Resources["MenuIcon" + _rightButtonIconSelection.SelectedIcon + "Normal"] as DrawingImage;
            RightButtonIconDisabled = Application.Current.Resources["MenuIcon" + _rightButtonIconSelection.SelectedIcon + "Disabled"] as DrawingImage;

            CenterButtonIconNormal = Application.Current.Resources["MenuIcon" + CenterButtonIconName + "Normal"] as DrawingImage;
            CenterButtonIconDisabled = Application.Current.Resources["MenuIcon" + CenterButtonIconName + "Disabled"] as DrawingImage;

            // Re-evaluates icon versus text visibility, which depends on whether the center icon
            // was found.
            OnUseIcon(MenuSystem, null);
        }
    }
}
