/*
 * Acts as the bindable view model for one menu entry, built from an XML menu item node. LoadData
 * is the entry point: it reads the height and text position, connects to the skin and language
 * services, builds the button parameter from a Parameter, ParameterList or Dialog/Parameter child,
 * subscribes to enable parameters and keeps the context submenu nodes. After that, Increment,
 * Decrement, SetValue and GetValue pass user steps and display text through that parameter.
 * Parameter, language, skin and menu-position events update the enabled state, visibility, title,
 * cursors and arrow sides. Most mutable properties raise PropertyChanged with their own name from
 * their setters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// LoadData hands this instance to the skin and language managers' Advice and to the parameter
    /// helpers, so the object is only fully wired after LoadData has run.
    /// </summary>
    public class MenuItemData: INotifyPropertyChanged, IMenuItemData, IParameterUser, ILanguageUser, IScreenOpacity, ISkinUser
    {
        private string _title;
        private Visibility _itemVisibility;
        /// <summary>
        /// Built in LoadData and null when the button node has no parameter child; Increment,
        /// Decrement, SetValue, GetValue and Advice all check it for null before use.
        /// </summary>
        protected IDisplayButtonParameter Parameter;
        protected string TheValue = "";
        protected string TheUnit = "";
        private bool _isEnabled = true;
        protected ILanguageManager LanguageManager;
        protected string LanguageNamespace;
        private string _untranslatedTitle;
        private IServiceLocator _locator;
        private readonly IParamStg _stateStorage;
        /// <summary>
        /// Set from the parameter's cursor attribute; when true, stepping a list parameter switches
        /// ItemCursor to the wait cursor, and in this class only LoadCursors sets it back to the
        /// arrow.
        /// </summary>
        protected bool HasWaitCursor = false;
        private Visibility _leftVisibility;
        protected ISkinManager SkinManager;
        private VerticalAlignment _titlePosition;
        /// <summary>
        /// _leftVisibility defaults to Visible, the first Visibility value, so the item starts with
        /// the left side shown and the right side hidden, the same layout OnMenuPositionChanged
        /// chooses for MenuPosition.Right.
        /// </summary>
        private Visibility _rightVisibility = Visibility.Hidden;
        private Cursor _itemCursor = OurCursors.Arrow;
        protected Cursor CursorArrow = OurCursors.Arrow;
        protected Cursor CursorWait = OurCursors.Processing;
        protected Cursor CursorAccelerate = OurCursors.ArrowFastScroll;
        private Cursor _accelerateCursor = Cursors.Arrow;
        private readonly MenuItemSizes _menuItemSizes;
        private bool _canClose = true;
        /// <summary>
        /// Appended to the stored title on every read of Title; nothing in this class assigns it,
        /// so Title normally returns the translated text unchanged.
        /// </summary>
        protected string TitleTail = "";
        /// <summary>
        /// Holds the raw listItemsNoClose attribute text as read; this class does not parse it.
        /// </summary>
        protected string ListItemsNoClose = "";
        private double _screenCurtainOpacity;
        private double _titleHeight = 20d;
        private double _valueHeight = 20d;
        private Thickness _marginThreePartiteLeft = new Thickness(20d);
        private Thickness _marginThreePartiteRight = new Thickness(20d);
        private double _unitHeight = 20d;
        private bool _hasError;
        /// <summary>
        /// Enable flags keyed by the SelectedIndex reported in parameter events; the item is
        /// enabled only when every recorded flag is true, and an empty dictionary counts as
        /// enabled.
        /// </summary>
        protected System.Collections.Generic.Dictionary<int, bool> EnabledList = new System.Collections.Generic.Dictionary<int, bool>(2);

        /// <summary>
        /// Only stores the dependencies; services, sizes, Parameter and SubMenuItems are set up
        /// later by LoadData.
        /// </summary>
        public MenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes)
        {
            _stateStorage = stateStorage;
            _menuItemSizes = menuItemSizes;
        }

        public IParamStg StateStorage { get { return _stateStorage; } }

        /// <summary>
        /// LoadData overwrites this with the locator it receives.
        /// </summary>
        public IServiceLocator Locator
        {
            get { return _locator; }
            set { _locator = value; }
        }

        /// <summary>
        /// Stays null until LoadData runs; afterwards it is a possibly empty node list.
        /// </summary>
        public XmlNodeList SubMenuItems { get; private set; }

        /// <summary>
        /// Nothing in this class assigns it directly; it is passed as the IScreenOpacity target in
        /// LoadData.
        /// </summary>
        public double ScreenCurtainOpacity
        {
            get { return _screenCurtainOpacity; }
            set
            {
                _screenCurtainOpacity = value;
                Notify("ScreenCurtainOpacity");
            }
        }

        public Cursor ItemCursor
        {
            get { return _itemCursor; }
            set
            {
                _itemCursor = value;
                Notify("ItemCursor");
            }
        }

        public Cursor AccelerateCursor
        {
            get { return _accelerateCursor; }
            set
            {
                _accelerateCursor = value;
                Notify("AccelerateCursor");
            }
        }

        /// <summary>
        /// Starts as true and is not changed anywhere in this class.
        /// </summary>
        public bool CanClose
        {
            get { return _canClose; }
            set
            {
                _canClose = value;
                Notify("CanClose");
            }
        }

        /// <summary>
        /// Never set in this class, so it stays false unless a subclass sets it, and LoadCursors
        /// then gives AccelerateCursor the plain arrow.
        /// </summary>
        public bool CanScroll { get; protected set; }

        public bool HasError
        {
            get{ return _hasError; }
            set
            {
                _hasError = value;
                Notify("HasError");
            }
        }

        public Visibility LeftVisibility
        {
            get { return _leftVisibility; }
            set
            {
                _leftVisibility = value;
                Notify("LeftVisibility");
            }
        }

        public Visibility RightVisibility
        {
            get { return _rightVisibility; }
            set
            {
                _rightVisibility = value;
                Notify("RightVisibility");
            }
        }

        /// <summary>
        /// Only the setter raises the notification, so a binding does not refresh after a TitleTail
        /// change until Title is set or notified again.
        /// </summary>
        public string Title
        {
            get 
            {
                return _title + TitleTail;
            }
            set
            {
                _title = value;
                Notify("Title");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                Notify("IsEnabled");
            }
        }

        public Visibility ItemVisibility
        {
            get { return _itemVisibility; }
            set
            {
                _itemVisibility = value;
                Notify("ItemVisibility");
            }
        }

        /// <summary>
        /// A missing namespace attribute leaves LanguageNamespace at its previous value, null on
        /// first load. If no language manager is registered, the title is never set here.
        /// </summary>
        private void LanguageInitialization(IServiceLocator locator, XmlNode buttonNode)
        {
            var languageAttribute = buttonNode.Attributes["namespace"];
            if (null != languageAttribute)
            {
                LanguageNamespace = languageAttribute.InnerText;
            }
            // The as cast yields null both when the service is absent and when it has another
            // type.
            LanguageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (null != LanguageManager)
            {
                LanguageManager.Advice(this);
                // The title is shown from the start, not only after a language change.
                LoadTexts();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event for any name it is given, including names with no matching property
        /// such as ApplyToAllText.
        /// </summary>
        public void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The order matters: _untranslatedTitle must be read before LanguageInitialization
        /// translates it, and LoadCursors runs before the parameter is built. Enable-parameter
        /// subscription and submenu lookup happen even when there is no Button node.
        /// </summary>
        public virtual void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
        {
            // for screen opacity
            new ScreenOpacity(locator, this);

            var heightAttribute = menuItemNode.Attributes["height"];
            // When the height attribute is present, its text goes through
            // WpfScreenMeasure.Dimension; when it is absent, the caller's defaultHeight is used.
            ItemHeight = heightAttribute != null ? WpfScreenMeasure.Dimension(heightAttribute.Value) : defaultHeight;

            // These size defaults are copied on every LoadData call, and the textPosition
            // attribute below may then replace TitlePosition.
            TitlePosition = _menuItemSizes.TitlePosition;
            TitleHeight = _menuItemSizes.TitleHeight;
            ValueHeight = _menuItemSizes.ValueHeight;
            UnitHeight = _menuItemSizes.UnitHeight;

            _locator = locator;

            SkinManager = locator.LocateService(typeof(ISkinManager)) as ISkinManager;
            if (null != SkinManager)
                SkinManager.Advice(this);

            var buttonNode = menuItemNode.SelectSingleNode("Button");

            // Make the label text at top or center
            if (buttonNode != null)
            {
                var positionAttribute = buttonNode.Attributes["textPosition"];
                if (positionAttribute != null)
                {
                    // Any value other than the two listed keeps the TitlePosition taken from
                    // _menuItemSizes.
                    switch (positionAttribute.Value)
                    {
                        case "TopCenter":
                            TitlePosition = VerticalAlignment.Top;
                            break;
                        case "MiddleCenter":
                            TitlePosition = VerticalAlignment.Center;
                            break;
                    }
                }
                // Without a name attribute, _untranslatedTitle keeps its previous value, null on
                // first load, and that is what LoadTexts passes for translation.
                var untranslatedTitleAtt = buttonNode.Attributes["name"];
                if (null != untranslatedTitleAtt)
                {
                    _untranslatedTitle = untranslatedTitleAtt.InnerText;
                }
                LanguageInitialization(locator, buttonNode);

                // Lookup order is Parameter, then ParameterList, then Dialog/Parameter; the first
                // node found is used.
                XmlNode parameterNode = buttonNode.SelectSingleNode("Parameter") ?? buttonNode.SelectSingleNode("ParameterList");
                if (null == parameterNode)
                {
                    parameterNode = buttonNode.SelectSingleNode("Dialog/Parameter");
                }
                if (parameterNode != null)
                {
                    // xml attribute defining cursor
                    var cursorXmlAtt = parameterNode.Attributes["cursor"];
                    if (null != cursorXmlAtt)
                    {
                        // Unrecognised cursor values leave HasWaitCursor unchanged, which is false
                        // by default.
                        switch (cursorXmlAtt.Value)
                        {
                            case "Arrow":
                                this.HasWaitCursor = false;
                                break;
                            case "Wait":
                                this.HasWaitCursor = true;
                                break;
                        }
                    }
                    // Only reached when a parameter node exists; otherwise the cursors keep their
                    // field initializers. CanScroll is read at this moment.
                    LoadCursors();
                    Parameter = ParameterHelperMethods.MakeParameter(this, parameterNode, locator);

                    // Attribute specifying not to close dialog.
                    ListItemsNoClose = XmlUtilites.GetXmlAttribute(parameterNode, "listItemsNoClose");
                }
            }

            // Runs even when there is no Button node, because it works on the whole menu item
            // node.
            ParameterHelperMethods.SubscribeToEnableParameters(this, menuItemNode, locator);
            // The XPath is relative to the menu item and returns an empty list when there is no
            // context menu.
            SubMenuItems = menuItemNode.SelectNodes("Button/Context/MenuItem");
        }

        /// <summary>
        /// For a list with Count 5, SelectedIndex 3 is below 4 and shows the wait cursor, while
        /// index 4, the last entry, keeps the current cursor; the step is delegated to Parameter
        /// either way.
        /// </summary>
        public virtual void Increment(Accelerate accelerate)
        {
            if (null != Parameter)
            {
                if (null != Parameter.ParameterList)
                {
                    if (HasWaitCursor && Parameter.ParameterList.SelectedIndex < (Parameter.ParameterList.Count - 1))
                    {
                        this.ItemCursor = this.CursorWait;
                    }
                }
                Parameter.Increment(accelerate);
            }
        }

        /// <summary>
        /// Mirrors Increment: index 0 cannot step further down, so only a higher index switches to
        /// the wait cursor before delegating.
        /// </summary>
        public virtual void Decrement(Accelerate accelerate)
        {
            if (null != Parameter)
            {
                if (null != Parameter.ParameterList)
                {
                    if (HasWaitCursor && Parameter.ParameterList.SelectedIndex > 0)
                    {
                        this.ItemCursor = this.CursorWait;
                    }
                }
                Parameter.Decrement(accelerate);
            }
        }

        /// <summary>
        /// Both sides of the comparison are in the shown form, because GetValue applies the same
        /// sign change that this method reverses before writing.
        /// </summary>
        public void SetValue()
        {
            if (null != Parameter && TheValue != GetValue())
            {
                // Pushes the locally held text into the parameter. It is empty unless a subclass
                // fills TheValue. The text is the shown one, so the sign is undone and the
                // parameter converts it from display units. Unchanged text writes nothing, so
                // closing the field or Escape never writes back a rounded display value.
                Parameter.DisplayValueWithoutUnit = Parameter.ChangeSign ? ContextMenuItemData.ChangeSign(TheValue) : TheValue;
            }
        }

        /// <summary>
        /// The value as shown: in display units, sign-flipped when the parameter changes sign.
        /// </summary>
        public string GetValue()
        {
             // With no parameter the result is an empty string, the same as TheValue's initial
             // value.
             if (null != Parameter)
             {
                 return Parameter.ChangeSign ? ContextMenuItemData.ChangeSign(Parameter.DisplayValueWithoutUnit) : Parameter.DisplayValueWithoutUnit;
             }
            return "";
        }

        /// <summary>
        /// Does nothing in this class; subclasses override it.
        /// </summary>
        public virtual void DoCommand()
        {}

        /// <summary>
        /// Ignores senders that are not IMenuSystem. Left shows only the right side, Right shows
        /// only the left side, and any other position leaves both unchanged.
        /// </summary>
        public void OnMenuPositionChanged(object sender, EventArgs e)
        {
            var menuSystemInterface = sender as IMenuSystem;
            MenuPosition menuPosition;
            if (null != menuSystemInterface)
                menuPosition = menuSystemInterface.Position;
            else
                return;

            switch (menuPosition)
                {
                    case MenuPosition.Left:
                        LeftVisibility = Visibility.Hidden;
                        RightVisibility = Visibility.Visible;
                        break;
                    case MenuPosition.Right:
                        LeftVisibility = Visibility.Visible;
                        RightVisibility = Visibility.Hidden;
                        break;
                }
        }

        /// <summary>
        /// Before LoadData, or when no parameter was built, the registration is dropped silently
        /// rather than kept for later.
        /// </summary>
        public void Advice(IParameterValidationUser parameterValidationUser)
        {
            if (null != Parameter)
            {
                Parameter.Advice(parameterValidationUser);
            }
        }

        #region Button Icon Image Source

        /// <summary>
        /// Each button position has a normal and a disabled image; nothing in this class assigns
        /// them.
        /// </summary>
        private DrawingImage _leftButtonIconNormal;
        public DrawingImage LeftButtonIconNormal
        {
            get { return _leftButtonIconNormal; }
            set
            {
                _leftButtonIconNormal = value;
                Notify("LeftButtonIconNormal");
            }
        }

        private DrawingImage _leftButtonIconDisabled;
        public DrawingImage LeftButtonIconDisabled
        {
            get { return _leftButtonIconDisabled; }
            set
            {
                _leftButtonIconDisabled = value;
                Notify("LeftButtonIconDisabled");
            }
        }

        private DrawingImage _centerButtonIconNormal;
        public DrawingImage CenterButtonIconNormal
        {
            get { return _centerButtonIconNormal; }
            set
            {
                _centerButtonIconNormal = value;
                Notify("CenterButtonIconNormal");
            }
        }

        private DrawingImage _centerButtonIconDisabled;
        public DrawingImage CenterButtonIconDisabled
        {
            get { return _centerButtonIconDisabled; }
            set
            {
                _centerButtonIconDisabled = value;
                Notify("CenterButtonIconDisabled");
            }
        }

        private DrawingImage _rightButtonIconNormal;
        public DrawingImage RightButtonIconNormal
        {
            get { return _rightButtonIconNormal; }
            set
            {
                _rightButtonIconNormal = value;
                Notify("RightButtonIconNormal");
            }
        }

        private DrawingImage _rightButtonIconDisabled;
        public DrawingImage RightButtonIconDisabled
        {
            get { return _rightButtonIconDisabled; }
            set
            {
                _rightButtonIconDisabled = value;
                Notify("RightButtonIconDisabled");
            }
        }

        #endregion

        #region Item Height

        /// <summary>
        /// Get and set this MenuItem height
        /// </summary>
        public double ItemHeight { get; set; }

        public VerticalAlignment TitlePosition
        {
            get { return _titlePosition; }
            set
            {
                _titlePosition = value;
                Notify("TitlePosition");
            }
        }

        public double TitleHeight
        {
            get { return _titleHeight; }
            set
            {
                _titleHeight = value;
                Notify("TitleHeight");
            }
        }

        public double ValueHeight
        {
            get { return _valueHeight; }
            set
            {
                _valueHeight = value;
                Notify("ValueHeight");
            }
        }

        public double UnitHeight
        {
            get { return _unitHeight; }
            set
            {
                _unitHeight = value;
                Notify("UnitHeight");
            }
        }

        /// <summary>
        /// Both margins default to 20 on every side, and LoadData does not change them.
        /// </summary>
        public Thickness MarginThreePartiteLeft
        {
            get { return _marginThreePartiteLeft; }
            set
            {
                _marginThreePartiteLeft = value;
                Notify("MarginThreePartiteLeft");
            }
        }

        public Thickness MarginThreePartiteRight
        {
            get { return _marginThreePartiteRight; }
            set
            {
                _marginThreePartiteRight = value;
                Notify("MarginThreePartiteRight");
            }
        }
        #endregion
        #region Value Changed handlers

        /// <summary>
        /// A single event updates both the enabled state and the visibility, the enabled state
        /// first.
        /// </summary>
        public virtual void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            EnableParameterChanged(e);
            ItemVisibility = CheckVisibility(e);
        }

        /// <summary>
        /// Example: index 0 reports true and index 1 reports false, so the item is disabled; a
        /// later true for index 1 overwrites that entry, all flags are true, and the item is
        /// enabled again.
        /// </summary>
        protected void EnableParameterChanged(ButtonParameterEventArgs e)
        {
            if(!EnabledList.ContainsKey(e.SelectedIndex))
            {
                EnabledList.Add(e.SelectedIndex, e.Enabled);
            }
            else
            {
                EnabledList[e.SelectedIndex] = e.Enabled;
            }
            var enableActual = EnabledList.Values.All(enabled => enabled);

            IsEnabled = enableActual;
        }

        #endregion

        #region localization

        /// <summary>
        /// The guard is needed because LoadTexts dereferences LanguageManager without checking it.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            if (null != LanguageManager)
                LoadTexts();
        }

        /// <summary>
        /// Overrides must still set Title, or the button text stays untranslated. ApplyToAllText is
        /// also raised, a name with no property in this class, so listeners on it re-read after
        /// every language load.
        /// </summary>
        protected virtual void LoadTexts()
        {
            Title = LanguageManager.GetString(LanguageNamespace, _untranslatedTitle);
            Notify("ApplyToAllText");
        }
        #endregion
        #region Skin
        /// <summary>
        /// Does nothing here; cursors are refreshed on skin change through OnSkinChanged instead.
        /// </summary>
        public void InitializeSkin(ISkinManager skinManager)
        {
            
        }
        
        public void OnSkinChanged(object sender, EventArgs e)
        {
            LoadCursors();
        }

         /// <summary>
         /// The three protected cursors are re-read from OurCursors on every call instead of
         /// relying on the field initializers. ItemCursor goes back to the arrow, which clears any
         /// wait cursor from Increment or Decrement, and AccelerateCursor follows CanScroll as it
         /// is at call time.
         /// </summary>
         protected void LoadCursors()
        {
            CursorArrow = OurCursors.Arrow;
            CursorWait = OurCursors.Processing;
            CursorAccelerate = OurCursors.ArrowFastScroll;
            ItemCursor = this.CursorArrow;
            AccelerateCursor = CanScroll ? CursorAccelerate : CursorArrow;
        }
        #endregion

        /// <summary>
        /// Controls visibility
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static Visibility CheckVisibility(ButtonParameterEventArgs e)
        {
            // Locked or invisible items become Collapsed, which in WPF takes no layout space;
            // Hidden is never returned.
            if (e.Locked || !e.Visible)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
    }
}
