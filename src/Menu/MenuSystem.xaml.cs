/*
 * Builds and runs a WPF side menu from an XML node: level-one items fill one panel, and level-two
 * items are grouped into six flap panels, at most one of which is visible at a time. LoadMenus,
 * run by Start, needs the node stored by Load and the filter names read by LoadConfiguration, and
 * it creates item data and buttons according to each node's type attribute. ActivateFlap switches
 * or toggles the visible flap and records its index, which SaveState_r and LoadState_r persist
 * along with UseIcon. Changes of the shared MenuShownRight and MenuPinned parameters move the pin
 * button, reshape corners and borders through Position, and swap the pin icon, while every layout
 * value reaches the XAML bindings through PropertyChanged. The IParameterProviderDN members
 * forward to an internal provider that holds the UseIcon parameter, and static helpers walk the
 * logical tree to close, show or mark menu items as closable.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.PersistState;
using Control = System.Windows.Controls.Control;
using IServiceProvider = System.IServiceProvider;
using UserControl = System.Windows.Controls.UserControl;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// This user control is the main menu system user control.
    /// It contains two levels of menu items. The latter ones are accessible
    /// from tabs on top of the menu item area, thus the levels cannot be shown simultaneously.
    /// The first level menu is always accessible, even from within the context
    /// of a level two menu.
    /// It is also the top most level of the hiearchy.
    /// </summary>
    public partial class MenuSystem : UserControl, IMenuSystem, IMenu, INotifyPropertyChanged, IComponentRunControl, IPersistStateDN, IComponentInfo, IIconManager, IParameterProviderDN, ILanguageUser
    {
        /// <summary>
        /// Names split from the semicolon-separated "UseMenuItemNames" setting; UseItem keeps a
        /// node with a useName attribute only when it matches one of them. An empty setting splits
        /// into a single empty string, so every node with a non-empty useName is then skipped.
        /// </summary>
        private string[] _useMenuItemNames;
        private ILanguageManager _languageManager;
        private IServiceLocator _locator;
        private double _betweenButtonsAndFlaps = 5.0;

        /// <summary>
        /// Starts as Visible (the enum default), but the constructor's ActivateFlap(-1) sets it to
        /// Hidden before any binding reads it.
        /// </summary>
        private Visibility _levelTwoVisibility;
        private CornerRadius _flapsCornerRadius = new CornerRadius(0, 0, 7, 7);
        private double _flapsRowHeight = 10.0;
        /// <summary>
        /// Index of the open flap, or -1 when level two is hidden; ActivateFlap compares against it
        /// to toggle a flap closed, and SaveState_r stores it as "ActivateFlapNo".
        /// </summary>
        private int _lastFlapIndex = -1;

        private XmlNode _menuControlNode;
        /// <summary>
        /// Centered sizes are used for the single-line Dialog and Single buttons; the two-line
        /// sizes with Top alignment are used for ThreePartite and ThreePartiteCombined buttons.
        /// </summary>
        private MenuItemSizes _levelOneCenteredSizes = new MenuItemSizes(VerticalAlignment.Center, WpfScreenMeasure.Dimension(0.016435546875000002), WpfScreenMeasure.Dimension(0.01892578125), WpfScreenMeasure.Dimension(0.0160869140625));
        private CornerRadius _levelOneCornerRadius = new CornerRadius(5);
        private CornerRadius _levelOneInnerCornerRadius = new CornerRadius(4);
        private Thickness _levelOneBackgroundBorderThickness = new Thickness(1);
        private Thickness _levelTwoBackgroundBorderThickness = new Thickness(1);
        private MenuItemSizes _levelOneTwoLineSizes = new MenuItemSizes(VerticalAlignment.Top, WpfScreenMeasure.Dimension(0.016435546875000002), WpfScreenMeasure.Dimension(0.01892578125), WpfScreenMeasure.Dimension(0.01892578125));
        private MenuItemSizes _levelTwoCenteredSizes = new MenuItemSizes(VerticalAlignment.Center, WpfScreenMeasure.Dimension(0.01397021484375), WpfScreenMeasure.Dimension(0.0160869140625), WpfScreenMeasure.Dimension(0.0160869140625));
        private CornerRadius _levelTwoCornerRadius = new CornerRadius(5);
        private CornerRadius _levelTwoInnerCornerRadius = new CornerRadius(4);
        /// <summary>
        /// Filled with six entries in the constructor; the list index is the flap number used by
        /// ActivateFlap, by AddLevelTwoFlap's slot counter and, plus one, by the grid column that
        /// shows the flap.
        /// </summary>
        private readonly List<FlapData> _levelTwoPanels = new List<FlapData>(4);

        private double _levelTwoPanelTitleHeight = WpfScreenMeasure.Dimension(0.016435546875000002);
        private MenuItemSizes _levelTwoTwoLineSizes = new MenuItemSizes(VerticalAlignment.Top, WpfScreenMeasure.Dimension(0.01397021484375), WpfScreenMeasure.Dimension(0.0160869140625), WpfScreenMeasure.Dimension(0.0160869140625));
        /// <summary>
        /// Proxies for the shared window-manager parameters; they get their names and change
        /// handlers in InitializeParameters.
        /// </summary>
        private readonly BoolParameterProxy _menuPinnedParameter = new BoolParameterProxy();
        private readonly BoolParameterProxy  _menuShownRightParameter = new BoolParameterProxy();
        private double _menuWidth = 250.0;
        /// <summary>
        /// Replaced on every LoadState_r and SaveState_r call and passed as-is to each item data
        /// object and UserControl state load created in LoadMenus.
        /// </summary>
        private ParamStg _stateStorage;
        /// <summary>
        /// Holds the UseIcon parameter registered in the constructor; all IParameterProviderDN
        /// members forward to it.
        /// </summary>
        private readonly ParameterProvider _parameterProvider = new ParameterProvider();
        /// <summary>
        /// The Position setter is not run at construction, so the default radii and thicknesses
        /// above stay in use until a MenuShownRight change arrives.
        /// </summary>
        private MenuPosition _position = MenuPosition.Right;
        private double _topMargin = 7.0;
        private bool _useKeyPad;
        private readonly BoolParameter _useIconParameter = new BoolParameter();
        /// <summary>
        /// Kept from LoadConfiguration so each UserControl menu item gets its own clone keyed by
        /// its namespace attribute.
        /// </summary>
        private IHierarchicalParameterStg _storage;
        /// <summary>
        /// Kept from AcquireServices and handed to every UserControl menu item whose DataContext
        /// implements IComponentRunControl.
        /// </summary>
        private IServiceProvider _integrator;
        /// <summary>
        /// Backing delegate of the PropertyChanged event; the event accessors update it lock-free
        /// and Notify reads it.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private delegate void MenuPositionChanged(object sender, EventArgs e);
        /// <summary>
        /// Dialog item data subscribes through AdvicePosition; raised by the Position setter before
        /// the corner radii change.
        /// </summary>
        private event MenuPositionChanged OnMenuPositionChanged;

        private delegate void UseIconChanged(Object sender, EventArgs e);
        /// <summary>
        /// Icon users subscribe through AdviceUseIcon; raised on every UseIcon assignment, even
        /// when the value is unchanged.
        /// </summary>
        private event UseIconChanged OnUseIconChanged;

        private bool _menuIsRight = true;

        /// <summary>
        /// Number of flap slots filled so far; AddLevelTwoFlap takes the next slot from it and
        /// LoadMenus hides every column from this count upward.
        /// </summary>
        private int _flapIndex;
        /// <summary>
        /// Created in LoadMenus; it stays null until Start, which is why the pin parameter handler
        /// and LoadTexts check it first.
        /// </summary>
        private ButtonBuilder _menuPinOnOffButtonBuilder;

        public MenuSystem()
        {
            Description = "The Menu System hierarchy";
            Name = "MenuSystem";
            InitializeComponent();
            // A local null value stops the pin button from inheriting this control as its
            // DataContext once the next line sets it.
            buttonPinMenuOnOff.DataContext = null;
            DataContext = this;
            // Registers UseIcon with the provider; external writes come back through
            // ParameterProviderParameterChanged, which copies the value into UseIcon so icon users
            // are told.
            _parameterProvider.Add(_useIconParameter.Initialize("UseIcon", "Center button in menu level one: true=use icon, false=use text", UseIcon));
            _parameterProvider.ParameterChanged += new ParameterChangedEventHandler(ParameterProviderParameterChanged);
            levelOnePanel.MenuSystem = this;
            levelOnePanel.EdgeVisibility = Visibility.Hidden;

            // Order matters: the position in the list is the flap number that the FlapNClick
            // handlers pass to ActivateFlap.
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap0, flap0));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap1, flap1));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap2, flap2));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap3, flap3));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap4, flap4));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap5, flap5));

            // Starts with no flap selected and level two hidden, leaving _lastFlapIndex at -1.
            ActivateFlap(-1);

        }

        /// <summary>
        /// Each layout property below stores its value and calls Notify so the XAML bindings
        /// re-read it; no setter compares against the old value.
        /// </summary>
        public double LevelTwoPanelTitleHeight
        {
            get
            {
                return _levelTwoPanelTitleHeight;
            }
            set
            {
                _levelTwoPanelTitleHeight = value;
                Notify("LevelTwoPanelTitleHeight");
            }
        }

        public CornerRadius LevelOneCornerRadius
        {
            get
            {
                return _levelOneCornerRadius;
            }
            set
            {
                _levelOneCornerRadius = value;
                Notify("LevelOneCornerRadius");
            }
        }

        public CornerRadius LevelTwoCornerRadius
        {
            get
            {
                return _levelTwoCornerRadius;
            }
            set
            {
                _levelTwoCornerRadius = value;
                Notify("LevelTwoCornerRadius");
            }
        }

        public CornerRadius LevelOneInnerCornerRadius
        {
            get
            {
                return _levelOneInnerCornerRadius;
            }
            set
            {
                _levelOneInnerCornerRadius = value;
                Notify("LevelOneInnerCornerRadius");
            }
        }

        public CornerRadius LevelTwoInnerCornerRadius
        {
            get
            {
                return _levelTwoInnerCornerRadius;
            }
            set
            {
                _levelTwoInnerCornerRadius = value;
                Notify("LevelTwoInnerCornerRadius");
            }
        }

        public Thickness LevelOneBackgroundBorderThickness
        {
            get
            {
                return _levelOneBackgroundBorderThickness;
            }
            set
            {
                _levelOneBackgroundBorderThickness = value;
                Notify("LevelOneBackgroundBorderThickness");
            }
        }

        public Thickness LevelTwoBackgroundBorderThickness
        {
            get
            {
                return _levelTwoBackgroundBorderThickness;
            }
            set
            {
                _levelTwoBackgroundBorderThickness = value;
                Notify("LevelTwoBackgroundBorderThickness");
            }
        }

        public CornerRadius FlapsCornerRadius
        {
            get
            {
                return _flapsCornerRadius;
            }
            set
            {
                _flapsCornerRadius = value;
                Notify("FlapsCornerRadius");
            }
        }


        public double MenuWidth
        {
            get
            {
                return _menuWidth;
            }
            set
            {
                _menuWidth = value;
                Notify("MenuWidth");
            }
        }

        public double TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = value;
                Notify("TopMargin");
            }
        }

        public Visibility LevelTwoVisibility
        {
            get
            {
                return _levelTwoVisibility;
            }
            set
            {
                _levelTwoVisibility = value;
                Notify("LevelTwoVisibility");
            }
        }

        public double BetweenButtonsAndFlaps
        {
            get
            {
                return _betweenButtonsAndFlaps;
            }
            set
            {
                _betweenButtonsAndFlaps = value;
                Notify("BetweenButtonsAndFlaps");
            }
        }

        public double FlapsRowHeight
        {
            get
            {
                return _flapsRowHeight;
            }
            set
            {
                _flapsRowHeight = value;
                Notify("FlapsRowHeight");
            }
        }

        #region IMenuSystem Members

        /// <summary>
        /// Gets and sets the name of the user control
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the menu item id (not used)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets and sets the description of the user control
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets an iterator of the children
        /// </summary>
        public IEnumerable Children
        {
            // Always null: this control exposes no child collection through IMenu.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a child for the given name
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public object GetChildByName(string child)
        {
            // Always null, whatever name is passed.
            return null;
        }

        /// <summary>
        /// Loads configuration data into the application.
        /// </summary>
        /// <param name="stg">A parameter storage used to retrieve configuration and runtime data.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // A null storage is logged and returns false, leaving the filter names unset; UseItem
            // then throws on any node that carries a useName attribute. For example
            // "Service;Expert" gives the two names "Service" and "Expert".
            var result = false;
            if (stg != null)
            {
                _storage = stg;
                _useKeyPad = stg.GetValue("UseKeyPad", _useKeyPad);
                _useMenuItemNames = stg.GetValue("UseMenuItemNames", "").Split(';');
                result = true;
            }
            else
            {
                 MsgLog.LogDebugMessage("Input parameter was null in LoadConfiguration.");
            }
            return result;
        }

        /// <summary>
        /// Acquires the services it will later use from the service provider.
        /// This method will be called only once.
        /// If, for real time performance reasons, it is necessary to only use preloaded pointers to other interfaces,
        /// this method should pull out these pointers from the locator object and hold them as class instances.
        /// </summary>
        /// <param name="integrator">Service locator.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool AcquireServices(IServiceProvider integrator)
        {
            // Stored before the null check; on success the locator built here may later be
            // replaced by the one passed to Load.
            _integrator = integrator;
            var result = false;
            if (_integrator != null)
            {
                try
                {
                    _locator = new ServiceLocator(integrator);
                    var skinManager = _locator.LocateService(typeof (ISkinManager)) as ISkinManager;
                    if (skinManager != null)
                    {
                        // Every flap panel is registered with the skin manager when one is found;
                        // without it the flaps are left unregistered and the call still succeeds.
                        foreach (var panel in _levelTwoPanels)
                        {
                            skinManager.Advice(panel);
                        }
                    }
                    _languageManager = _locator.LocateService(typeof (ILanguageManager)) as ILanguageManager;
                    if (_languageManager != null)
                    {
                        // Registers this control as a language user; OnLanguageChanged is the
                        // handler that reloads the flap names, title and tooltip.
                        _languageManager.Advice(this);

                    }

                    // InitializeParameters logs its own exceptions, so a missing parameter server
                    // does not make this method return false.
                    InitializeParameters(_locator.LocateService(typeof(IParameterServer)) as IParameterServer);

                    result = true;
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("ReplayLine: Exception in AcquireServices: ", e);
                }
            }
            else
            {
                 MsgLog.LogDebugMessage("Input parameter was null in AcquireServices.");
            }
            return result;
        }

        #endregion
        #region IComponentRunControl Members

        /// <summary>
        /// Starts runtime operation; this method is invoked after all objects are
        /// instantiated and running. Loads the menus.
        /// </summary>
        /// <returns>True on success, false on failure</returns>
        bool IComponentRunControl.Start()
        {
            // Builds all menu items from the node stored by Load, so Load must come first;
            // exceptions from level-one items are not caught here.
            LoadMenus();
            return true;
        }

        /// <summary>
        /// Stops runtime operation.
        /// </summary>
        /// <returns>True on success, false on failure</returns>
        bool IComponentRunControl.Stop()
        {
            // Stop and ReleaseServices do no work and report success.
            return true;
        }

        /// <summary>
        /// Release all interfaces this object ever acquired, this method will only be called once
        /// </summary>
        /// <returns>True on success, false on failure</returns>
        bool IComponentRunControl.ReleaseServices()
        {
            return true;
        }

        #endregion

        public bool UseIcon
        {
            get
            {
                // The value lives in the provider's parameter, so external parameter writes and
                // this property read the same storage.
                return _useIconParameter.Value;
            }
            set
            {
                _useIconParameter.Value = value;
                if (OnUseIconChanged != null)
                {
                    // Raised with null event arguments; handlers must not rely on them.
                    OnUseIconChanged(this, null);
                }
            }
        }

        public void AdviceUseIcon(IIconUser iconUser)
        {
            // The handler is kept for the lifetime of this control; nothing removes it.
            OnUseIconChanged += iconUser.OnUseIcon;
        }

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // Rebuilds translated texts from the untranslated names, so switching languages
            // repeatedly never translates a translation.
            LoadTexts();
        }

        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            // Only stores the node and locator; the menu items are built later in LoadMenus. Each
            // flap receives the locator now.
            _locator = locator;
            _menuControlNode = menuItemNode;
            foreach (var panel in _levelTwoPanels)
            {
                panel.Load(locator);
            }
        }

        public bool HasMenuItems
        {
            get
            {
                // Always true; the setter discards its value.
                return true;
            }
            set
            {
            }
        }

        public void CloseContextAreas()
        {
            // Closes open context areas of level one and of all six flaps, visible or not.
            levelOnePanel.CloseContextAreas();
            foreach (var panel in _levelTwoPanels)
            {
                panel.CloseContextAreas();
            }
        }

        public MenuPosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Subscribers are notified before the radii change, so they see the new side while
                // the corner properties still hold the old values.
                _position = value;
                if (OnMenuPositionChanged != null)
                {
                    OnMenuPositionChanged(this, null);
                }
                // CornerRadius runs top-left, top-right, bottom-right, bottom-left and Thickness
                // left, top, right, bottom. Left rounds the bottom-right corner and borders the
                // right and bottom edges; Right mirrors this with the bottom-left corner and the
                // left and bottom edges. Other values leave all shapes unchanged.
                switch (_position)
                {
                    case MenuPosition.Left:
                        LevelOneCornerRadius = new CornerRadius(0, 0, 5, 0);
                        LevelTwoCornerRadius = new CornerRadius(0, 0, 5, 0);
                        LevelOneInnerCornerRadius = new CornerRadius(0, 0, 4, 0);
                        LevelTwoInnerCornerRadius = new CornerRadius(0, 0, 4, 0);
                        LevelOneBackgroundBorderThickness = new Thickness(0, 0, 1, 1);
                        LevelTwoBackgroundBorderThickness = new Thickness(0,1,1,1);
                        FlapsCornerRadius = new CornerRadius(0, 0, 7, 0);
                        break;
                    case MenuPosition.Right:
                        LevelOneCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelTwoCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelOneInnerCornerRadius = new CornerRadius(0, 0, 0, 4);
                        LevelTwoInnerCornerRadius = new CornerRadius(0, 0, 0, 4);
                        LevelOneBackgroundBorderThickness = new Thickness(1, 0, 0, 1);
                        LevelTwoBackgroundBorderThickness = new Thickness(1, 1, 0, 1);
                        FlapsCornerRadius = new CornerRadius(0, 0, 0, 7);
                        break;
                }
            }
        }

        public bool MenuIsRight
        {
            get {   return _menuIsRight; }
            set
            {
                // Set from the MenuShownRight parameter, just before Position, so bindings see the
                // side flag change first.
                _menuIsRight = value;
                Notify("MenuIsRight");
            }
        }

        public void AdvicePosition(IMenuItemData menuItemData)
        {
            OnMenuPositionChanged += menuItemData.OnMenuPositionChanged;
            // Items built after the side was set get it at once.
            menuItemData.OnMenuPositionChanged(this, null);
        }

        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Only "UseIcon" is handled; assigning UseIcon writes the same value back to the
            // parameter and notifies icon users. Other names are ignored.
            switch (args.Name)
            {
                case "UseIcon":
                    UseIcon = _useIconParameter.Value;
                    break;
            }
        }

        public void ActivateFlap(int flapIndex)
        {
            // Every flap is deselected first, so at most one ends up selected.
            foreach (var flap in _levelTwoPanels)
            {
                flap.Selected = false;
            }
            // flapIndex must be below the flap count of six, or the list indexer throws. Example:
            // with level two hidden, 2 shows flap 2 and records 2; 2 again hides it and records
            // -1; 3 while flap 2 is open switches to flap 3.
            if (flapIndex >= 0)
            {
                var newTab = _levelTwoPanels[flapIndex];
                // The title is set even when the call closes the flap, so it keeps the last flap's
                // name while hidden.
                levelTwoTitle.Content = newTab.Name;

                if ((flapIndex == _lastFlapIndex) && (LevelTwoVisibility == Visibility.Visible))
                {
                    LevelTwoVisibility = Visibility.Hidden;
                    // Recording -1 makes the next call with this index open the flap again instead
                    // of closing it.
                    flapIndex = -1;
                }
                else
                {
                    newTab.Selected = true;
                    LevelTwoVisibility = Visibility.Visible;
                }
            }
            else
            {
                LevelTwoVisibility = Visibility.Hidden;
            }
            _lastFlapIndex = flapIndex;
            // Any context area opened from the previous flap or from level one is closed on every
            // switch, including a close.
            CloseContextAreas();
        }

        private void Flap0Click(object sender, RoutedEventArgs e)
        {
            // Each flap button maps to its fixed index in _levelTwoPanels.
            ActivateFlap(0);
        }

        private void Flap1Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(1);
        }

        private void Flap2Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(2);
        }

        private void Flap3Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(3);
        }

        private void Flap4Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(4);
        }

        private void Flap5Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(5);
        }



        #region INotifyPropertyChanged Members

        /// <summary>
        /// WPF change notifier method, called when a property of this item changes and the change needs to propagate to the user
        /// interface
        /// </summary>
        /// <param name="propertyName">Name of the property that changed value.</param>
        protected void Notify(string propertyName)
        {
            // Takes no lock; it reads the delegate once into the null check and the call.
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// WPF change notifier method, called when a property of this item changes and the change needs to propagate to the user
        /// interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: if another thread replaced the delegate between the read and
                // CompareExchange, the loop retries with the delegate it found, so no subscription
                // is lost.
                var workingDelegate = propertyChanged;
                PropertyChangedEventHandler compareWorkingDelegate;
                do
                {
                    compareWorkingDelegate = workingDelegate;
                    PropertyChangedEventHandler newDelegate = (PropertyChangedEventHandler)Delegate.Combine(compareWorkingDelegate, value);
                    workingDelegate = Interlocked.CompareExchange(ref propertyChanged, newDelegate, compareWorkingDelegate);
                } while (workingDelegate != compareWorkingDelegate);
            }
            remove
            {
                // Same retry loop as add; removing a handler that was never added leaves the
                // delegate as it is.
                var workingDelegate = propertyChanged;
                PropertyChangedEventHandler compareWorkingDelegate;
                do
                {
                    compareWorkingDelegate = workingDelegate;
                    PropertyChangedEventHandler newDelegate = (PropertyChangedEventHandler)Delegate.Remove(compareWorkingDelegate, value);
                    workingDelegate = Interlocked.CompareExchange(ref propertyChanged, newDelegate, compareWorkingDelegate);
                } while (workingDelegate != compareWorkingDelegate);
            }
        }
        #endregion


        #region IParameterProviderDN Members

        /// <summary>
        /// Each IParameterProviderDN member passes its arguments and out values unchanged to the
        /// internal provider.
        /// </summary>
        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            _parameterProvider.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        public void EnumParameters_r(out object enumerator, out int result)
        {
            _parameterProvider.EnumParameters_r(out enumerator, out result);
        }

        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            _parameterProvider.FindParameter_r(parameterName, out parameter, out result);
        }

        public void GetErrorInformation(out string info)
        {
            _parameterProvider.GetErrorInformation(out info);
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            _parameterProvider.GetFirstParameter_r(out parameterName, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            _parameterProvider.GetNextParameter_r(out parameterName, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            _parameterProvider.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            _parameterProvider.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            _parameterProvider.GetParameterCount_r(out count, out result);
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            _parameterProvider.GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            _parameterProvider.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue,
                                            out int result)
        {
            _parameterProvider.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            _parameterProvider.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            _parameterProvider.SetParameter_r(parameterName, parameterValue, out result);
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            _parameterProvider.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            _parameterProvider.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        #endregion

        #region IPersistStateDN Members

        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Reports success in every case, including the early return.
            result = 0;
            // When bit 1 of the flag is set nothing is loaded, and _stateStorage keeps its
            // previous value.
            if ((persistStateFlag & 1) != 0) return;
            _stateStorage = new ParamStg(pUnkStateContext);

            // A missing value defaults to true, and the setter notifies icon users.
            UseIcon = _stateStorage.GetBoolValue("UseIcon", true);

            // A stored -1 or a missing value hides level two. If the stored flap is already open,
            // ActivateFlap toggles it closed.
            ActivateFlap(_stateStorage.GetLongValue("ActivateFlapNo", -1));
        }

        #endregion

        #region IPersistStateDN Members

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Writes regardless of the flag; a hidden level two is saved as -1.
            result = 0;
            _stateStorage = new ParamStg(pUnkStateContext);
            _stateStorage.SetBoolValue("UseIcon", UseIcon);
            _stateStorage.SetLongValue("ActivateFlapNo", _lastFlapIndex);
        }

        #endregion

        #region Menu utilities

        private void MouseOver(object sender, MouseEventArgs e)
        {
            // Marks the mouse event handled so it goes no further along its route.
            e.Handled = true;
        }

        private void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                // Both proxies join one set and are subscribed together with "Local"; any
                // exception, such as a missing parameter server, is only logged and leaves the
                // proxies unsubscribed.
                var paramRootProxy = new ParameterProxySet(parameterServer);

                paramRootProxy.Add(_menuShownRightParameter.Initialize("WindowManager/MenuShownRight"));
                paramRootProxy.Add(_menuPinnedParameter.Initialize("WindowManager/MenuPinned"));

                // Handlers are attached before Subscribe so the first values delivered on
                // subscription are not missed.
                _menuShownRightParameter.ValueChangeEvent += MenuShownRightParameterValueChangeEvent;
                _menuPinnedParameter.ValueChangeEvent += MenuPinnedParameterValueChangeEvent;

                paramRootProxy.Subscribe("Local");
                
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Failed in MenuManager.InitializeParameters: " + e);
            }
        }

        private void MenuShownRightParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
        {
            if (args.changeType == ParameterProxy.ChangeType.events) // Ignore temporary events
            {
                return;
            }
            // The pin button goes to the side opposite the menu: a menu on the right puts it at
            // the left.
            buttonPinMenuOnOff.HorizontalAlignment = _menuShownRightParameter.GetValue() ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            MenuIsRight = _menuShownRightParameter.GetValue();
            // Position reshapes the corners and borders and notifies Dialog items of the new side.
            Position = MenuIsRight ? MenuPosition.Right : MenuPosition.Left;
        }

        private void MenuPinnedParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
        {
            if (args.changeType == ParameterProxy.ChangeType.events) // Ignore temporary events
            {
                return;
            }
            // Before LoadMenus creates the builder the change is dropped; LoadMenus applies the
            // current value once it exists.
            if (_menuPinOnOffButtonBuilder != null)
            {
                SetMenuPinnedState();
            }
        }


        private void ButtonPinMenuOnOffClick(object sender, RoutedEventArgs e)
        {
            // The icon follows the parameter's echo.
            _menuPinnedParameter.Set(!_menuPinnedParameter.GetValue());
        }

        private void SetMenuPinnedState()
        {
            // The names match the two icon sets given to the builder in LoadMenus.
            _menuPinOnOffButtonBuilder.SelectIconSet(_menuPinnedParameter.GetValue() ? "pinOn" : "pinOff");
        }

        private string GetFlapName(int index)
        {
            if (index >= 0)
            {
                // Callers pass -1 when no flap is open, which yields an empty title.
                return _levelTwoPanels[index].Name;
            }
            else
            {
                return "";
            }
        }

        private void UpdateFlapNames()
        {
            foreach (var flap in _levelTwoPanels)
            {
                // The name is always looked up from UntranslatedName, never from the current
                // display name.
                flap.Name = _languageManager.GetString("Flap", flap.UntranslatedName);
            }
        }

        private void LoadTexts()
        {
            // Without a language manager nothing is changed, so names stay as read from the XML.
            if (_languageManager != null)
            {
                UpdateFlapNames();
                // Refreshes the title for the open flap, or clears it when none is open.
                levelTwoTitle.Content = GetFlapName(_lastFlapIndex);
                if (_menuPinOnOffButtonBuilder != null)
                {
                    _menuPinOnOffButtonBuilder.ToolTip = _languageManager.GetString("MenuPinOnOff", "Pin menu on/off");
                }
            }
        }

        /// <summary>
        /// Adds a flap button to the menu item area
        /// </summary>
        /// <param name="flapNode">The xml flap node.</param>
        private void AddLevelTwoFlap(XmlNode flapNode)
        {
            // Null and filtered-out tabs return before taking a slot, so later tabs move up. At
            // most six usable tabs fit; a seventh makes the list indexer throw after _flapIndex
            // has already been increased.
            if (flapNode == null)
            {
                return;
            }
            if (!UseItem(flapNode))
            {
                return;
            }
            var flapNo = _flapIndex++;
            var levelTwoPanel = _levelTwoPanels[flapNo];
            // The display name starts as the untranslated name; LoadTexts at the end of LoadMenus
            // replaces it with the translation.
            levelTwoPanel.UntranslatedName = GetFlapName(flapNode);
            levelTwoPanel.Name = levelTwoPanel.UntranslatedName;
            levelTwoPanel.IconName = GetFlapIconName(flapNode);
            // Each item has its own try so a failing item is logged as a warning and the remaining
            // items of the flap still load.
            foreach (XmlNode menuItemNode in flapNode.SelectNodes("MenuItem"))
            {
                try
                {
                    AddLevelTwoMenuItem(levelTwoPanel, menuItemNode);
                }
                catch (Exception e)
                {
                    var text = String.Format("Error adding Level Two Menu Item: {0}", levelTwoPanel.Name);
                    MsgLog.LogExMessage(text, e, MessageType.Warning);
                }
            }
        }

        private static string GetFlapIconName(XmlNode flapNode)
        {
            // A flap with name="Tools" and no flapIconName uses "Tools" as its icon name.
            var result = XmlUtilites.GetXmlAttribute(flapNode, "flapIconName");
            if (string.IsNullOrEmpty(result))
            {
                result = XmlUtilites.GetXmlAttribute(flapNode, "name");
            }
            return result;
        }

        private static string GetFlapName(XmlNode flapNode)
        {
            // substituteName, when present and non-empty, replaces name as the flap's untranslated
            // caption.
            var result = XmlUtilites.GetXmlAttribute(flapNode, "substituteName");
            if (string.IsNullOrEmpty(result))
            {
                result = XmlUtilites.GetXmlAttribute(flapNode, "name");
            }
            return result;
        }

        /// <summary>
        /// Adds a menu item for the level two context areas.
        /// </summary>
        /// <param name="flap">Flap panel to add the menu item to.</param>
        /// <param name="menuItemNode">The xml node menu item.</param>
        private void AddLevelTwoMenuItem(FlapData flap, XmlNode menuItemNode)
        {
            // A node without a type attribute throws when its type is read, and AddLevelTwoFlap's
            // catch logs it. In every case the panel receives ItemHeight as read back after
            // LoadData, not the height passed in.
            if (!UseItem(menuItemNode))
            {
                return;
            }
            IMenuItemData menuItemData;

            var itemHeight = WpfScreenMeasure.Dimension(0.042333984375);
            switch (menuItemNode.Attributes["type"].InnerText)
            {
                case "ThreePartiteCombined":
                    menuItemData = new ContextMenuCombinedItemData(_stateStorage, this, _levelTwoTwoLineSizes, true);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    flap.AddMenuItem(new LevelTwoContextButton(this, menuItemData, false), menuItemData.ItemHeight, 0);
                    break;
                case "ThreePartite":
                    menuItemData = new ContextMenuItemData(_stateStorage, this, _levelTwoTwoLineSizes, true);
                    // Connected before LoadData so blink changes raised during loading already
                    // reach the flap.
                    ConnectToBlinkEvent(flap, menuItemData);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    flap.AddMenuItem(new LevelTwoContextButton(this, menuItemData, false), menuItemData.ItemHeight, 0);
                    break;
                case "Dialog":
                    menuItemData = new DialogMenuItemData(_stateStorage, _levelTwoCenteredSizes);
                    // Subscribed before LoadData, and AdvicePosition pushes the current side at
                    // once.
                    AdvicePosition(menuItemData);
                    menuItemData.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03429052734375));
                    flap.AddMenuItem(new LevelTwoDialogButton(this, menuItemData), menuItemData.ItemHeight, 0);
                    break;
                case "Command":
                    menuItemData = new CommandMenuItemData(_stateStorage, _levelTwoCenteredSizes);
                    menuItemData.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03429052734375));
                    flap.AddMenuItem(new LevelTwoCommandButton(this, menuItemData), menuItemData.ItemHeight, 0);
                    break;
                case "Single":
                    menuItemData = new ContextMenuItemData(_stateStorage, this, _levelTwoCenteredSizes, false);
                    ConnectToBlinkEvent(flap, menuItemData);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    flap.AddMenuItem(new LevelTwoContextButton(this, menuItemData, true), menuItemData.ItemHeight, 0);
                    break;
                case "UserControl":
                    var assembly = XmlUtilites.GetXmlAttribute(menuItemNode, "assembly");
                    var nameSpace = XmlUtilites.GetXmlAttribute(menuItemNode, "namespace");
                    var heightString = XmlUtilites.GetXmlAttribute(menuItemNode, "height");
                    if (!string.IsNullOrEmpty(assembly) && !string.IsNullOrEmpty(nameSpace))
                    {
                        // The assembly is loaded from the application root's bin folder and the
                        // namespace attribute names the type created.
                        var userControl = Instantiator.CreateInstance<UserControl>(ApplicationProperties.ApplicationRootPath + @"\bin\" + assembly, nameSpace);
                        if (userControl != null)
                        {
                            double height;
                            if (!string.IsNullOrEmpty(heightString))
                            {
                                // Parsed with the invariant culture, so height="150.5" gives 150.5
                                // on every system; a missing height gives 200 and an unparsable
                                // one throws into the caller's catch.
                                height = Convert.ToDouble(heightString, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                height = 200;
                            }

                            flap.AddMenuItem(userControl, height, 0);
                            // The control is already in the flap before configuration; its
                            // DataContext, not the control itself, is tested for the run-control
                            // and state interfaces.
                            var compRun = userControl.DataContext as IComponentRunControl;
                            if (compRun != null)
                            {
                                // Each control gets a storage clone and a state key named after
                                // its namespace attribute, so two controls with the same namespace
                                // share both.
                                compRun.LoadConfiguration(_storage.Clone(nameSpace));
                                compRun.AcquireServices(_integrator);
                            }
                            var persistState = userControl.DataContext as IPersistStateDN;
                            if (persistState != null)
                            {
                                int result;
                                persistState.LoadState_r(_stateStorage.OpenKey(nameSpace), 0, null, out result);
                            }
                        }
                        else
                        {
                            MsgLog.LogDebugMessage("Failed to instantiate UserControl: " + assembly + ": " + nameSpace);
                        }
                    }
                    // When assembly or namespace is missing or empty, nothing is added and nothing
                    // is logged.
                    break;
                default:
                    // Any other type adds no control and a zero height, with only the third
                    // argument set.
                    flap.AddMenuItem(null, 0, WpfScreenMeasure.Dimension(0.0076201171875));
                    break;
            }
        }

        private static void ConnectToBlinkEvent(FlapData flap, IMenuItemData menuItemData)
        {
            if (menuItemData != null)
            {
                // Only ContextMenuItemData instances forward blink changes to the flap; other data
                // types are left unconnected.
                var menuItem = menuItemData as ContextMenuItemData;
                if (menuItem != null)
                {
                    menuItem.OnBlinkChanged += flap.OnBlinkChanged;
                }
            }
        }

        private bool UseItem(XmlNode menuItemNode)
        {
            // Nodes without useName are always used. Otherwise the match is exact and
            // case-sensitive: with "Service;Expert", useName="Expert" is kept and "expert" is
            // skipped.
            var itemUseName = XmlUtilites.GetXmlAttribute(menuItemNode, "useName");
            if (!string.IsNullOrEmpty(itemUseName))
            {
                return _useMenuItemNames.Any(useName => itemUseName == useName);
            }
            return true;
        }

        /// <summary>
        /// Adds a menu item for the level one context areas.
        /// </summary>
        /// <param name="menuItemNode">The xml node menu item.</param>
        private void AddLevelOneMenuItem(XmlNode menuItemNode)
        {
            // Same pattern as level two with larger heights, but without Command and UserControl
            // types and without blink forwarding; exceptions here are not caught and reach Start.
            if (!UseItem(menuItemNode))
            {
                return;
            }
            IMenuItemData menuItemData;

            var itemHeight = WpfScreenMeasure.Dimension(0.0498046875);
            switch (menuItemNode.Attributes["type"].InnerText)
            {
                case "ThreePartiteCombined":
                    menuItemData = new ContextMenuCombinedItemData(_stateStorage, this, _levelOneTwoLineSizes, true);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItemData, false), menuItemData.ItemHeight, 0);
                    break;
                case "ThreePartite":
                    menuItemData = new ContextMenuItemData(_stateStorage, this, _levelOneTwoLineSizes, true);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItemData, false), menuItemData.ItemHeight, 0);
                    break;
                case "Dialog":
                    menuItemData = new DialogMenuItemData(_stateStorage, _levelOneCenteredSizes);
                    AdvicePosition(menuItemData);
                    menuItemData.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03005712890625));
                    levelOnePanel.AddMenuItem(new LevelOneDialogButton(this, menuItemData), menuItemData.ItemHeight, 0);
                    break;
                case "Single":
                    menuItemData = new ContextMenuItemData(_stateStorage, this, _levelOneCenteredSizes, false);
                    menuItemData.LoadData(menuItemNode, _locator, itemHeight);
                    levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItemData, true), menuItemData.ItemHeight, 0);
                    break;
                default:
                    levelOnePanel.AddMenuItem(null, 0, WpfScreenMeasure.Dimension(0.0049804687500000005));
                    break;
            }
        }

        private void LoadMenus()
        {

            // The width attribute defaults to "0.2" and is converted by WpfScreenMeasure; the node
            // must already have been set by Load.
            MenuWidth = WpfScreenMeasure.Dimension(XmlHelpers.GetAttribute(_menuControlNode, "width", "0.2"));
            TopMargin = WpfScreenMeasure.Dimension(0.029882812499999998);
            BetweenButtonsAndFlaps = WpfScreenMeasure.Dimension(0.009960937500000001);
            FlapsRowHeight = WpfScreenMeasure.Dimension(0.04482421875);

            var pinOnIconSet = new IconSet("pinOn", "IconPinOnNormal", "IconPinOnDisabled");
            var pinOffIconSet = new IconSet("pinOff", "IconPinOffNormal", "IconPinOffDisabled");

            // The pin button's margin is derived from TopMargin, so TopMargin must be set before
            // this line.
            _menuPinOnOffButtonBuilder = new ButtonBuilder(_locator, buttonPinMenuOnOff, TopMargin - 4, pinOnIconSet, pinOffIconSet, 1);

            // Applies the current pinned state now, because changes arriving before the builder
            // existed were dropped.
            if (_menuPinnedParameter != null)
            {
                SetMenuPinnedState();
            }

            // LevelTwo is looked up inside LevelOne; a LevelTwo element at another level is not
            // read.
            var levelOne = _menuControlNode.SelectSingleNode("LevelOne");
            if (levelOne != null)
            {
                // load level one buttons
                foreach (XmlNode menuItemNode in levelOne.SelectNodes("MenuItem"))
                {
                    AddLevelOneMenuItem(menuItemNode);
                }

                // load level two tabs with menu items
                var levelTwo = levelOne.SelectSingleNode("LevelTwo");
                if (levelTwo != null)
                {
                    foreach (XmlNode tabNode in levelTwo.SelectNodes("Tab"))
                    {
                        AddLevelTwoFlap(tabNode);
                    }
                }
            }

            // hide unused columns
            for (var hiddenColumn = _flapIndex; hiddenColumn < _levelTwoPanels.Count; ++hiddenColumn)
            {
                // Grid column n+1 shows flap n. With three tabs loaded, _flapIndex is 3 and
                // columns 4, 5 and 6 get zero width, hiding flaps 3 to 5.
                grid.ColumnDefinitions[hiddenColumn + 1].Width = new GridLength(0);
            }

            foreach (var flap in _levelTwoPanels)
            {
                // All six flaps get the row height, hidden ones included.
                flap.FlapButtonHeight = FlapsRowHeight;
            }
            // Runs last so the flap names, title and pin tooltip are translated once the flaps and
            // the builder exist.
            LoadTexts();
        }

        /// <summary>
        /// Walks though the control tree for children and closes all IMenuItem children that can close.
        /// The method is recursive.
        /// </summary>
        /// <param name="parent">The parent in the context control tree.</param>
        public static void CloseChildrenMenuItems(DependencyObject parent)
        {
            // Only logical children are visited. An item with CanClose false is skipped together
            // with its whole subtree, so marked branches stay open, while non-DependencyObject
            // children such as strings are not descended into.
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var menuItem = child as IMenuItem;
                if (menuItem != null)
                {
                    if (!menuItem.CanClose)
                    {
                        continue;
                    }
                    if (menuItem.ContextVisible)
                    {
                        menuItem.ContextVisible = false;
                    }
                }
                var dependObj = child as DependencyObject;
                if (dependObj != null)
                {
                    CloseChildrenMenuItems(dependObj);
                }
            }
        }

        public static void ShowParentMenuItems(DependencyObject parent)
        {
            // Walks up from the given element, itself included, to the logical root, where
            // GetParent returns null.
            if (parent == null)
            {
                return;
            }
            var menuItem = parent as IMenuItem;
            if (menuItem != null)
            {
                menuItem.ContextVisible = true;
            }
            ShowParentMenuItems(LogicalTreeHelper.GetParent(parent));
        }

        public static void MarkParentMenuItemsClosable(DependencyObject parent, bool canClose)
        {
            // Walks the same upward path as ShowParentMenuItems; items set to false are skipped,
            // with their subtrees, by CloseChildrenMenuItems.
            if (parent == null)
            {
                return;
            }
            var menuItem = parent as IMenuItem;
            if (menuItem != null)
            {
                menuItem.CanClose = canClose;
            }
            MarkParentMenuItemsClosable(LogicalTreeHelper.GetParent(parent), canClose);
        }

        #endregion

    }
}
