/*
 * View model for a context menu item bound to a parameter, exposing value, unit, list items,
 * checkbox state, left/right step buttons, blink opacity and icon/text visibility as notifying
 * properties. LoadData drives setup in a fixed order: InitLoad hook, base loading, subscription to
 * the parameter list's update event and list fill, selection and icon-selection hooks, margins,
 * skin registration, Button XML attributes, icons and icon-manager registration. Parameter change
 * events arrive in OnParameterChanged, which separates enable-related events from value and list
 * updates. A user selection through ListIndex may close the context areas and applies the
 * selection on a new thread, while list refreshes may be queued on the parent control's
 * dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

using System.Collections.ObjectModel;
using System.Xml;
using Lornevia.MenuManagement.Properties;

namespace Lornevia.MenuManagement.Menu
{
    public class ContextMenuItemData : MenuItemData, ISkinUser, IIconUser, IContextMenuItemData
    {
        /// <summary>
        /// Signature of OnBlinkChanged, raised when blinking starts or stops.
        /// </summary>
        public delegate void BlinkChanged(object sender, BlinkChangedEventArgs e);

        private bool _rightChecked;
        private bool _applyToAll;
        /// <summary>
        /// Used to close context areas after a list pick and, when it is an IIconManager, to choose
        /// between icon and text display.
        /// </summary>
        protected readonly IMenuSystem MenuSystem;
        public event BlinkChanged OnBlinkChanged;
        private Visibility _iconVisibility;
        /// <summary>
        /// Single collection instance handed out by ListItems; AddItems refills or overwrites it in
        /// place rather than replacing it.
        /// </summary>
        private readonly ObservableCollection<IParameterShowValues> _listItems = new ObservableCollection<IParameterShowValues>();
        private bool _leftEnabled = true;
        private bool _rightEnabled = true;
        private bool? _leftChecked = false;
        private bool _isBoolType = true;
        /// <summary>
        /// While set, the ListIndex setter does not switch to the wait cursor; AddItems sets it for
        /// the duration of a refresh.
        /// </summary>
        private bool _cursorIsLocked;
        /// <summary>
        /// Unit from the Button node's unit attribute; when non-empty it overrides any unit carried
        /// by parameter events.
        /// </summary>
        private string _manualUnit = "";
        private bool _undetermined;
        private bool _leftIsDown;
        private bool _rightIsDown;
        /// <summary>
        /// Ticks once per second while blinking, each tick toggling BlinkOpacity.
        /// </summary>
        private readonly DispatcherTimer _blinkTimer = new DispatcherTimer();
        private bool _isBlinking;
        private Thickness _menuLevelOneCenterButtonBorderThickness = new Thickness(1, 1, 1, 1);
        private Visibility _menuLevelOneCenterButtonPartiteVisibility = Visibility.Hidden;
        private CornerRadius _menuLevelOneCenterButtonCornerRadius = new CornerRadius(3, 3, 3, 3);
        private double _blinkOpacity = 1;
        private string _toolTip = "";
        private Visibility _textVisibility = Visibility.Hidden;
        private Visibility _checkboxVisibility = Visibility.Hidden;
        private Visibility _defaultVisibility = Visibility.Collapsed;

        protected MarginSetting LeftButtonMarginSetting;
        protected MarginSetting RightButtonMarginSetting;
        /// <summary>
        /// Selected list position, -1 meaning no selection; SetListIndex writes it directly,
        /// bypassing the ListIndex setter's side effects.
        /// </summary>
        protected int TheListIndex = -1;

        private string _leftButtonIconName = "";
        private string _rightButtonIconName = "";
        /// <summary>
        /// Center icon name read from the Button node's icon attribute in LoadData; subclass
        /// SetIcons overrides read it as well.
        /// </summary>
        protected string CenterButtonIconName = "";

        public ContextMenuItemData(IParamStg stateStorage, IMenuSystem menuSystem, MenuItemSizes menuItemSizes, bool isThreePartite)
            : base(stateStorage, menuItemSizes)
        {
            MenuSystem = menuSystem;
            _blinkTimer.Tick += BlinkTimerTick;
            _blinkTimer.Interval = new TimeSpan(0, 0, 1);
            // Three-part layout: the center button loses its rounded corners and side borders and
            // shows the partition so it joins the left and right buttons.
            if (isThreePartite)
            {
                _menuLevelOneCenterButtonCornerRadius = new CornerRadius(0, 0, 0, 0);
                _menuLevelOneCenterButtonBorderThickness = new Thickness(0, 1, 0, 1);
                _menuLevelOneCenterButtonPartiteVisibility = Visibility.Visible;
            }

        }

        public Visibility MenuLevelOneCenterButtonPartiteVisibility
        {
            get { return _menuLevelOneCenterButtonPartiteVisibility; }
            set
            {
                _menuLevelOneCenterButtonPartiteVisibility = value; 
                Notify("MenuLevelOneCenterButtonPartiteVisibility");
            }
        }

        public Thickness MenuLevelOneCenterButtonBorderThickness
        {
            get { return _menuLevelOneCenterButtonBorderThickness; }
            set
            {
                _menuLevelOneCenterButtonBorderThickness = value;
                Notify("MenuLevelOneCenterButtonBorderThickness");
            }
        }

        public CornerRadius MenuLevelOneCenterButtonCornerRadius
        {
            get { return _menuLevelOneCenterButtonCornerRadius; }
            set
            {
                _menuLevelOneCenterButtonCornerRadius = value; 
                Notify("MenuLevelOneCenterButtonCornerRadius");
            }
        }

        public double BlinkOpacity
        {
            get { return _blinkOpacity; }
            set
            {
                _blinkOpacity = value;
                Notify("BlinkOpacity");
            }
        }

        /// <summary>
        /// Alternates between full opacity and 0.3; any value below 1 goes back to 1.
        /// </summary>
        private void BlinkTimerTick(object sender, EventArgs e)
        {
            BlinkOpacity = BlinkOpacity < 1 ? 1 : 0.3;
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                Notify("ToolTip");
            }
        }


        public Visibility IconVisibility
        {
            get { return _iconVisibility; }
            set
            {
                _iconVisibility = value;
                Notify("IconVisibility");
            }
        }

        public Visibility TextVisibility
        {
            get { return _textVisibility; }
            set
            {
                _textVisibility = value;
                Notify("TextVisibility");
            }
        }

        public Control ParentControl { get; set; }

        public bool HasApplyToAll { get; set; }

        public bool HasEditField { get; set; }


        public bool IsBoolType
        {
            get { return _isBoolType; }
            set { _isBoolType = value; }
        }

        public Visibility CheckboxVisibility
        {
            get { return _checkboxVisibility; }
            set
            {
                _checkboxVisibility = value;
                Notify("CheckboxVisibility");
            }
        }

        public Visibility DefaultVisibility
        {
            get { return _defaultVisibility; }
            set
            {
                _defaultVisibility = value;
                Notify("DefaultVisibility");
            }
        }
      
        public string ApplyToAllText
        {
            get { return Resources.ContextMenuItemData_ApplyToAllText_Apply_To_All; }
        }
        /// <summary>
        /// Also pushes the flag to the bound parameter; ContextListParameterChanged sets this from
        /// every event, so the parameter receives the event's value back.
        /// </summary>
        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set
            {
                _applyToAll = value;
                Notify("ApplyToAll");
                if (Parameter != null)
                {
                    Parameter.ApplyToAll = value;
                }
            }
        }
     
        public bool? LeftChecked
        {
            get { return _leftChecked; }
            set
            {
                _leftChecked = value;
                Notify("LeftChecked");
            }
        }

        public bool RightChecked
        {
            get { return _rightChecked; }
            set { _rightChecked = value;
            Notify("RightChecked");
            }
        }

        public bool LeftEnabled
        {
            get { return _leftEnabled; }
            set
            {
                _leftEnabled = value;
                Notify("LeftEnabled");
            }
        }

        public bool RightEnabled
        {
            get { return _rightEnabled; }
            set
            {
                _rightEnabled = value;
                Notify("RightEnabled");
            }
        }

        /// <summary>
        /// Only the string "1" counts as true; any other value, or no parameter, reads as false,
        /// and setting writes "1" or "0".
        /// </summary>
        public bool BoolValue
        {
            get
            {
                bool ret;
                if (Parameter != null)
                {
                    ret = "1" == Parameter.Value;
                }
                else
                {
                    ret = false;
                }
                return ret;
            }
            set
            {
                if (Parameter != null)
                {
                    Parameter.Value = value ? "1" : "0";
                }

                Notify("BoolValue");
            }
        }

        /// <summary>
        /// Null when there is no parameter or it has no list; otherwise the shared collection
        /// filled by AddItems.
        /// </summary>
        public ObservableCollection<IParameterShowValues> ListItems
        {
            get
            {
                if (Parameter == null)
                {
                    return null;
                }
                if (Parameter.ParameterList == null)
                {
                    return null;
                }
                return _listItems;
                
            }
        }

        /// <summary>
        /// Acts only on a real change. Order: optional wait cursor, store and notify the index,
        /// then for an index of 0 or more close the context areas unless the chosen entry's text
        /// matches one of the semicolon-separated ListItemsNoClose entries, and finally apply the
        /// selection on a separate thread. For example, with ListItemsNoClose "A;B", choosing an
        /// entry whose value is "B" keeps the areas open; a list that is not a ParameterList always
        /// closes them.
        /// </summary>
        public int ListIndex
        {
            get { return TheListIndex; }
            set
            {
                if (TheListIndex != value)
                {
                    if (HasWaitCursor && !_cursorIsLocked)
                    {
                        ItemCursor = CursorWait;
                    }

                    SetListIndex(value);

                    var ret = true;
                    var parameterList = Parameter.ParameterList as ParameterList;
                    if (value >= 0)
                    {
                        if (parameterList != null)
                        {
                            ret = ListItemsNoClose.Split(';').All(listItemNoClose => parameterList[value].TheValue != listItemNoClose);
                        }

                        if (ret)
                        {
                            MenuSystem.CloseContextAreas();
                        }
                    }


                    // The selection is captured with the just-stored index and handed to a new
                    // thread, so the setter does not wait for the parameter to apply it.
                    var listData = new ListData(Parameter, TheListIndex);

                    var thread = new System.Threading.Thread(SetParameterSelectIndex);
                    thread.Start(listData);
                }
            }
        }

        /// <summary>
        /// Thread entry point; the argument is the ListData built in the ListIndex setter, its only
        /// caller.
        /// </summary>
        private static void SetParameterSelectIndex(object o)
        {
            var listData = (ListData) o;
            listData.DoSelection();
        }

        public bool Undetermined
        {
            get { return _undetermined; }
            set
            {
                _undetermined = value;
                Notify("Undetermined");
            }
        }

        /// <summary>
        /// Adds the unit with a separating space only when it is non-empty, e.g. "12" and "mm" give
        /// "12 mm", while "12" and "" give "12".
        /// </summary>
        public string ValueWithUnit
        {
            get
            {
                return Value + (Unit.Length > 0 ? " " + Unit : "");
            }
        }


        /// <summary>
        /// Setting the unit also notifies ValueWithUnit, which is derived from it.
        /// </summary>
        public string Unit
        {
            get { return TheUnit; }
            set
            {
                TheUnit = value;
                Notify("Unit");
                Notify("ValueWithUnit");
            }
        }

        public bool LeftIsDown
        {
            get { return _leftIsDown; }
            set
            {
                _leftIsDown = value;
                Notify("LeftIsDown");
            }
        }

        public bool RightIsDown
        {
            get { return _rightIsDown; }
            set
            {
                _rightIsDown = value;
                Notify("RightIsDown");
            }
        }

        public string Value
        {
            get { return TheValue; }
            set
            {
                TheValue = value;
                Notify("Value");
                Notify("ValueWithUnit");
            }
        }



        /// <summary>
        /// Enable-parameter senders only update enabled state; every other sender is treated as the
        /// item's value/list parameter and also updates the pressed state of the step buttons.
        /// </summary>
        public override void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            var ep = sender as IEnableParameter;
            if (ep != null)
            {
                EnableParameterChanged(e);
            }
            else
            {
                ContextListParameterChanged(sender, e);

                LeftRightStateChanged(e);
            }

        }

        /// <summary>
        /// Ok and Remote copy value and unit from the event, MultipleValues clears both so no
        /// single value is shown, and other states keep the current text. The remaining steps run
        /// for every status: icon hook, title tail, bool and list-index refresh, default marker,
        /// blinking, base handling, cursor reset and apply-to-all.
        /// </summary>
        protected void ContextListParameterChanged(object sender, ButtonParameterEventArgs e)
        {

            switch (e.InputStatus)
            {
                case InputStatus.InputStateOk:
                    UpdateOkValue(e);
                    break;
                case InputStatus.MultipleValues:
                    // Chained assignment: Unit is set to "" and the same value is then given to
                    // Value.
                    Value = Unit = "";
                    break;
                case InputStatus.Remote:
                    UpdateOkValue(e);
                    break;
                default:
                    break;
            }
            IconSelection(e);


            // An empty or null tail leaves the existing title tail in place.
            if (!string.IsNullOrEmpty(e.TitleTail))
            {
                TitleTail = e.TitleTail;
                Notify("Title");
            }


            if (IsBoolType)
            {
                Notify("BoolValue");
            }
            // Only an in-range index that differs from the current one is taken, and through
            // SetListIndex, so incoming updates never trigger the setter's closing or threaded
            // selection; e.g. with 3 items an event index of 3 or -1 is ignored.
            if (ListItems != null && TheListIndex != e.SelectedIndex && e.SelectedIndex >= 0 && e.SelectedIndex < ListItems.Count)
            {
                  SetListIndex(e.SelectedIndex);

            }
            DefaultVisibility = e.IsDefaultValue ? Visibility.Visible : Visibility.Hidden;
            CheckBlinking(e);
            base.OnParameterChanged(sender,e);
            // Clears the wait cursor set in the ListIndex setter once the parameter reports back.
            ItemCursor = CursorArrow;
            ApplyToAll = e.ApplyToAll;
        }

        /// <summary>
        /// Hook for subclasses to update icons from a new value; does nothing here.
        /// </summary>
        protected virtual void IconSelection(ButtonParameterEventArgs e)
        {

        }

        /// <summary>
        /// NoAction re-enables both step buttons and releases them; LeftDown and RightDown mark
        /// exactly one button as pressed and leave the enabled state unchanged.
        /// </summary>
        protected void LeftRightStateChanged(ButtonParameterEventArgs e)
        {
            switch (e.PlusMinus)
            {
                case PlusMinusState.NoAction:
                    LeftEnabled = true;
                    RightEnabled = true;
                    LeftIsDown = false;
                    RightIsDown = false;
                    break;
                case PlusMinusState.LeftDown:
                    LeftIsDown = true;
                    RightIsDown = false;
                    break;
                case PlusMinusState.RightDown:
                    RightIsDown = true;
                    LeftIsDown = false;
                    break;
            }
        }
         
        /// <summary>
        /// Acts only when the blink state changes and only for selected indices below 100; starting
        /// the timer begins the one-second toggle, stopping it restores full opacity. Listeners
        /// receive the parameter name and new state only when a parameter is bound.
        /// </summary>
        protected void CheckBlinking(ButtonParameterEventArgs e)
        {
            if (e.SelectedIndex < 100 && e.Blink != _isBlinking)
            {
                _isBlinking = e.Blink;
                if (e.Blink)
                {
                    _blinkTimer.Start();
                }
                else
                {
                    _blinkTimer.Stop();
                    BlinkOpacity = 1;
                }
                if (OnBlinkChanged != null && Parameter != null) OnBlinkChanged(this, new BlinkChangedEventArgs(Parameter.Name, e.Blink));
            }
        }

        /// <summary>
        /// Null event fields keep the current value or unit; ChangedSign flips the sign text, e.g.
        /// "5" becomes "-5". A manual unit from the XML always replaces the event's unit.
        /// </summary>
        protected void UpdateOkValue(ButtonParameterEventArgs e)
        {
            if (e.Value != null)
            {
                Value = e.ChangedSign ? ChangeSign(e.Value) : e.Value;
            }
            if (e.Unit != null)
            {
                Unit = e.Unit;
            }
            if (_manualUnit.Length > 0)
            {
                Unit = _manualUnit;
            }
        }

        /// <summary>
        /// Flips the sign purely as text: a leading '-' is removed, otherwise one is prepended;
        /// null and empty strings come back unchanged. E.g. "-3.5" gives "3.5" and "0" gives "-0".
        /// </summary>
        internal static string ChangeSign(string p)
        {
            string s = p;
            if (p != null)
            {
                if (p.Length > 0)
                {
                    if (p[0] == '-')
                    {
                        s = p.Substring(1);
                    }
                    else
                    {
                        s = "-" + p;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Stores and notifies the index without the ListIndex setter's side effects (wait cursor,
        /// closing context areas, threaded selection).
        /// </summary>
        protected void SetListIndex(int index)
        {
            TheListIndex = index;
            Notify("ListIndex");
        }

        /// <summary>
        /// With a parent control the refill is queued on that control's dispatcher at Input
        /// priority, so the bound collection is changed on the dispatcher's thread; without one it
        /// runs at once on the calling thread.
        /// </summary>
        protected void AddItemsToViewContextParameterList()
        {
            if (ParentControl != null)
            {
                ParentControl.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
                {
                    AddItems();
                    return null;
                }), null);
            }
            else
            {
                AddItems();
            }
        }

        /// <summary>
        /// Locks both the view collection and the parameter's list while copying. When the counts
        /// differ the view list is rebuilt; when equal each entry is overwritten by index instead
        /// of clearing. The FalseTrueText substitution is written into the parameter's own list
        /// items. Afterwards the selection, and Value when the index is in range, follow the
        /// parameter's SelectIndex.
        /// </summary>
        private void AddItems()
        {
            if (Parameter == null)
            {
                return;
            }
            lock (ListItems)
                lock (Parameter.ParameterList)
                {

                    if (Parameter.ParameterList == null) return;

                    _cursorIsLocked = true;
                    if (ListItems.Count != Parameter.ParameterList.Count)
                    {
                        ListItems.Clear();
                        foreach (var listItem in Parameter.ParameterList)
                        {
                            if (!string.IsNullOrEmpty(Parameter.FalseTrueText))
                            {
                                listItem.TheValue = SubstituteWithFalseTrueText(listItem.TheValue, Parameter.FalseTrueText);
                            }
                            ListItems.Add(listItem);
                        }
                    }
                    else
                    {
                        for (var i = 0; i < ListItems.Count; i++)
                        {
                            var temp = Parameter.ParameterList[i];
                            if (!string.IsNullOrEmpty(Parameter.FalseTrueText))
                            {
                                temp.TheValue = SubstituteWithFalseTrueText(temp.TheValue, Parameter.FalseTrueText);
                            }
                            ListItems[i] = temp;

                        }
                    }
                    // Takes the parameter's selection directly; ListIndex is then read back to
                    // choose the displayed value.
                    SetListIndex(Parameter.SelectIndex);

                    if (ListIndex >= 0 && ListIndex < ListItems.Count)
                    {
                        Value = ListItems[ListIndex].TheValue;
                    }

                    _cursorIsLocked = false;
                }
        }

        /// <summary>
        /// FalseTrueText is a semicolon-separated list of raw|display pairs; the first pair whose
        /// raw text equals the value supplies the result, pairs without exactly one '|' are
        /// skipped, and no match returns the value unchanged. E.g. "0|Off;1|On" turns "1" into
        /// "On".
        /// </summary>
        private static string SubstituteWithFalseTrueText(string theValue, string falseTrueText)
        {
            var valueItems = falseTrueText.Split(';');
            foreach (var valueText in valueItems)
            {
                var nameValue = valueText.Split('|');
                if (nameValue.Length == 2)
                {
                    if (theValue == nameValue[0])
                    {
                        return nameValue[1];
                    }
                }

            }
            return theValue;

        }

        /// <summary>
        /// Hook run at the start of LoadData, before base loading; does nothing here.
        /// </summary>
        protected virtual void InitLoad(XmlNode menuItemNode, IServiceLocator locator)
        {

        }


        /// <summary>
        /// Hook run after the list is filled and the selection set, and only when the list is
        /// non-empty; does nothing here.
        /// </summary>
        protected virtual void SetIconSelection()
        {

        }

        /// <summary>
        /// Reads the side icon names and margin settings from the LeftButton and RightButton nodes
        /// and uses each setting's default factor times ItemHeight as a uniform margin.
        /// </summary>
        protected virtual void InitializeMargins(XmlNode menuItemNode)
        {

            _leftButtonIconName = XmlUtilites.GetXmlAttribute(menuItemNode.SelectSingleNode("LeftButton"), "icon");
            _rightButtonIconName = XmlUtilites.GetXmlAttribute(menuItemNode.SelectSingleNode("RightButton"), "icon");


            LeftButtonMarginSetting = new MarginSetting(menuItemNode.SelectSingleNode("LeftButton"));
            RightButtonMarginSetting = new MarginSetting(menuItemNode.SelectSingleNode("RightButton"));

            MarginThreePartiteLeft = new Thickness(ItemHeight * LeftButtonMarginSetting.GetMarginFactor());
            MarginThreePartiteRight = new Thickness(ItemHeight * RightButtonMarginSetting.GetMarginFactor());
            
        }
        /// <summary>
        /// InitLoad runs first so subclass state exists, the Parameter checks follow the base
        /// loading, margins come after the selection so subclasses can use the selected index, and
        /// SetIcons runs only after CenterButtonIconName is read from the Button node. Registration
        /// with the icon manager comes last.
        /// </summary>
        public override void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
        {

            InitLoad(menuItemNode, locator);

            base.LoadData(menuItemNode, locator, defaultHeight);
            if (Parameter != null && Parameter.ParameterList != null)
            {
                Parameter.ParameterList.OnListUpdated += ParameterList_OnListUpdated;

                AddItemsToViewContextParameterList();

                if (Parameter.ParameterList.Count > 0)
                {
                    SetListIndex(Parameter.SelectIndex);

                    SetIconSelection();
                }
            }
            InitializeMargins(menuItemNode);

            if (SkinManager != null)
            {
                SkinManager.Advice(this);
            }

            AccelerateCursor = CursorArrow;


            var button = menuItemNode.SelectSingleNode("Button");

            if (button != null)
            {

                CenterButtonIconName = XmlUtilites.GetXmlAttribute(button, "icon");


                // Only the exact value "yes" enables scrolling and the accelerate cursor; any
                // other value leaves the arrow cursor set above.
                XmlAttribute scrollAttr = button.Attributes["scroll"];
                if (scrollAttr != null)
                {
                    var s = scrollAttr.InnerText;
                    switch (s)
                    {
                        case "yes":
                            AccelerateCursor = CursorAccelerate;
                            CanScroll = true;
                            break;
                    }
                }
                XmlAttribute unitAttr = button.Attributes["unit"];
                if (unitAttr != null)
                {
                    // Kept separately so UpdateOkValue can reapply it after events that carry
                    // their own unit.
                    _manualUnit = unitAttr.InnerText;
                    Unit = _manualUnit;
                }

                var parameter = button.SelectSingleNode("Parameter");
                if (parameter != null)
                {
                    // Bool type is decided by the Parameter node's type attribute being exactly
                    // "bool".
                    IsBoolType = parameter.Attributes["type"].InnerText == "bool";
                }

                var context = button.SelectSingleNode("Context");
                if (context != null)
                {
                    // edit and hasApplyToAll are case-insensitive "true" flags and mean false when
                    // absent; without a Context node both keep their current values.
                    var edit = context.Attributes["edit"];
                    if (edit != null)
                    {
                        HasEditField = edit.InnerText.ToLower() == "true";
                    }
                    else
                    {
                        HasEditField = false;
                    }

                    XmlAttribute hasApplyToAll = context.Attributes["hasApplyToAll"];
                    if (hasApplyToAll != null)
                    {
                        HasApplyToAll = hasApplyToAll.InnerText.ToLower() == "true";
                    }
                    else
                    {
                        HasApplyToAll = false;
                    }

                }
            }
            SetIcons();

            var iconManager = MenuSystem as IIconManager;
            if (iconManager != null)
            {
                iconManager.AdviceUseIcon(this);
            }

        }


        /// <summary>
        /// Rebuilds the view list whenever the parameter's list reports an update.
        /// </summary>
        protected void ParameterList_OnListUpdated(object sender, EventArgs e)
        {
            AddItemsToViewContextParameterList();
        }

        public void InitializeSkin(ISkinManager skinMgr)
        {
            base.InitializeSkin(skinMgr);
        }

        public void OnSkinChanged(object sender, EventArgs e)
        {

            // Looks up the icons again from application resources before the base skin handling
            // runs.
            SetIcons();



            base.OnSkinChanged(sender, e);
        }


        /// <summary>
        /// Looks up each button's Normal and Disabled images under "MenuIcon" + name + state, with
        /// names from the XML icon attributes, and finishes with OnUseIcon so visibility matches
        /// the new center icon.
        /// </summary>
        protected virtual void SetIcons()
        {


            LeftButtonIconNormal = Application.Current.Resources["MenuIcon" + _leftButtonIconName + "Normal"] as System.Windows.Media.DrawingImage;
            LeftButtonIconDisabled = Application.Current.Resources["MenuIcon" + _leftButtonIconName + "Disabled"] as System.Windows.Media.DrawingImage;
            RightButtonIconNormal = Application.Current.Resources["MenuIcon" + _rightButtonIconName + "Normal"] as System.Windows.Media.DrawingImage;
            RightButtonIconDisabled = Application.Current.Resources["MenuIcon" + _rightButtonIconName + "Disabled"] as System.Windows.Media.DrawingImage;

            CenterButtonIconNormal = Application.Current.Resources["MenuIcon" + CenterButtonIconName + "Normal"] as System.Windows.Media.DrawingImage;
            CenterButtonIconDisabled = Application.Current.Resources["MenuIcon" + CenterButtonIconName + "Disabled"] as System.Windows.Media.DrawingImage;

            OnUseIcon(MenuSystem, null);
        }

        /// <summary>
        /// Shows the icon only when the manager asks for icons and a center icon was found;
        /// otherwise text is shown. Senders that are not an IIconManager are ignored, and texts are
        /// reloaded so the tooltip follows the new visibility.
        /// </summary>
        public void OnUseIcon(object sender, EventArgs e)
        {
            var iconManager = sender as IIconManager;
            if (iconManager != null)
            {
                if (iconManager.UseIcon && CenterButtonIconNormal != null)
                {
                    IconVisibility = Visibility.Visible;
                    TextVisibility = Visibility.Hidden;
                }
                else
                {
                    IconVisibility = Visibility.Hidden;
                    TextVisibility = Visibility.Visible;

                }

                LoadTexts();
            }
        }

        protected override void LoadTexts()
        {
            base.LoadTexts();

            // Tooltip must be set after "LanguageManager" is set and loaded:
            if (LanguageManager != null)
                ToolTip = IconVisibility == Visibility.Visible ? Title : null;

        }
    }
}
