/*
 * Hosts a window's top bar: window control buttons, signal buttons (record, snapshot, event), an
 * alarm button and sonar-alarm buttons, all set up from a menu XML node. The constructor binds the
 * control to a TopBarData instance. Load must run before anything else is used: it creates the
 * button builders, loads the panes and values children, builds the signal and alarm buttons, and
 * subscribes to language and main-window events. Button clicks and main-window events then drive
 * the window state and the record, event and alarm helpers. Persisted state goes through the
 * values child, and the alarm helper also takes part in loading.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;
using Lornevia.MenuManagement.TopBar.SaAlarmButtons;
using Lornevia.CommonAndInterfaces.Interop.Object;
using Lornevia.CommonAndInterfaces.Interop.PersistState;

namespace Lornevia.MenuManagement.TopBar
{
    public partial class TopBar : UserControl, IMenu, IPersistStateDN, ILanguageUser, IObjectInfo, ITopBar
    {
        #region Fields

        /// <summary>
        /// Shared view model for the whole control; it is the control's DataContext, and Load fills
        /// it from the menu node before any builder reads TopBarHeight.
        /// </summary>
        private readonly TopBarData _topBarData;
        /// <summary>
        /// Builders for each top-bar button, all created in Load; OnLanguageChanged and
        /// AddSignalButtons write to them, so neither may run before Load.
        /// </summary>
        private ButtonBuilder _alarmButtonBuilder;
        /// <summary>
        /// Created in AddSignalButtons, so it stays null if Load got a null node; every use goes
        /// through a null-conditional call.
        /// </summary>
        private AlarmData _alarmData;
        /// <summary>
        /// The sub-objects reported through IObjectInfo. Load sets it to hold only the values
        /// child, so SubObjectsCount is 1 after Load.
        /// </summary>
        private object[] _enumObjects;
        private ButtonBuilder _helpButtonBuilder;
        private ILanguageManager _languageManager;
        private ButtonBuilder _menuOnOffButtonBuilder;
        private ButtonBuilder _minimizeButtonBuilder;
        private ButtonBuilder _normalizeMaximizeButtonBuilder;
        private ButtonBuilder _offButtonBuilder;
        private ButtonBuilder _recordButtonBuilder;
        /// <summary>
        /// Only created when the signal-button list contains a Recording entry.
        /// </summary>
        private RecordData _recordData;
        /// <summary>
        /// Only created when the signal-button list contains an Event entry.
        /// </summary>
        private EventData _eventData;
        private ButtonBuilder _snapshotButtonBuilder;
        private ButtonBuilder _eventButtonBuilder;

        #endregion Fields

        #region Constructors

        #endregion Constructors

        public TopBar()
        {
            // The child controls below are cleared right after InitializeComponent. A local null
            // DataContext overrides the inherited one, so these controls do not pick up
            // TopBarData. The alarm buttons get their own view models later in
            // InitializeSaAlarmButton.
            InitializeComponent();
            TrackAlarm.DataContext = null;
            ObjectAlarm.DataContext = null;
            BottomAlarm.DataContext = null;
            buttonMenuOnOff.DataContext = null;
            buttonSnapshot.DataContext = null;
            buttonRecord.DataContext = null;
            buttonEvent.DataContext = null;
            buttonAlarm.DataContext = null;
            buttonMinimize.DataContext = null;
            buttonNormalizeMaximize.DataContext = null;
            buttonOffApplication.DataContext = null;
            buttonHelp.DataContext = null;

            // Set as DataContext last, so only the controls not cleared above inherit it.
            _topBarData = new TopBarData();
            DataContext = _topBarData;

            // ReSharper disable UnusedVariable
            var myGlyphsLabel = new GlyphsLabel(myGlyphs);
            // ReSharper restore UnusedVariable
        }

        #region Implementation of ILanguageUser

        /// <summary>
        /// Registered through _languageManager.Advice at the end of Load, after every builder
        /// exists. Only six buttons get their tooltips refreshed from the TopLine section; the
        /// record, event and alarm buttons are left alone here.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            _menuOnOffButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"MenuOnOff");
            _snapshotButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"Snapshot");
            _helpButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"Help");
            _minimizeButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"Minimize");
            _normalizeMaximizeButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"MaximizeNormalize");
            _offButtonBuilder.ToolTip = _languageManager.GetString(@"TopLine", @"Off");
        }

        #endregion
        #region Implementation of IMenu

        /// <summary>
        /// Always reports true, and the setter discards any value, so callers cannot change what
        /// this reports.
        /// </summary>
        public bool HasMenuItems
        {
            get => true;
            set
            {
            }
        }

        /// <summary>
        /// Order matters: icon names are registered first, TopBarData reads the node before any
        /// builder takes its size from TopBarHeight, and the builders exist before AddSignalButtons
        /// and OnLanguageChanged touch them.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            LoadIconImages();

            _topBarData.Load(menuItemNode, locator);

            // Sizes are fractions of the bar height. With a TopBarHeight of 40, this button gets
            // 34, the snapshot, event and record buttons get 30, and the remaining buttons get the
            // full 40.
            _menuOnOffButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonMenuOnOff,
                    _topBarData.TopBarHeight * 0.85,
                    @"IconMenuOnOffNormal",
                    @"IconMenuOnOffDisabled",
                    0.72);

            _snapshotButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonSnapshot,
                    _topBarData.TopBarHeight * 0.75,
                    @"IconSnapshotNormal",
                    @"IconSnapshotDisabled",
                    1.0);

            _eventButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonEvent,
                    _topBarData.TopBarHeight * 0.75,
                    @"IconEventAnnotationNormal",
                    @"IconEventAnnotationDisabled",
                    1.0);

            // Two named icon sets let the record button switch between its off and on looks
            // through the names recordingOff and recording.
            _recordButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonRecord,
                    _topBarData.TopBarHeight * 0.75,
                    new IconSet(
                        @"recordingOff",
                        @"IconRecordingOffNormal",
                        @"IconRecordingOffDisabled"),
                    new IconSet(
                        @"recording",
                        @"IconRecordingNormal",
                        @"IconRecordingDisabled"),
                    1.0);

            _alarmButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonAlarm,
                    _topBarData.TopBarHeight,
                    @"IconAlarmOffNormal",
                    @"IconAlarmOffDisabled",
                    0.6);

            _helpButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonHelp,
                    _topBarData.TopBarHeight,
                    @"IconHelpNormal",
                    @"IconHelpDisabled",
                    0.6);

            _minimizeButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonMinimize,
                    _topBarData.TopBarHeight,
                    @"IconMinimizeNormal",
                    @"IconMinimizeDisabled",
                    0.6);

            // The maximize and normalize sets are swapped by SetNormalizeMaximizeButtonIcon
            // according to the main window's state.
            _normalizeMaximizeButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonNormalizeMaximize,
                    _topBarData.TopBarHeight,
                    new IconSet(
                        @"maximize",
                        @"IconMaximizeNormal",
                        @"IconMaximizeDisabled"),
                    new IconSet(
                        @"normalize",
                        @"IconNormalizeNormal",
                        @"IconNormalizeDisabled"),
                    0.6);

            // A closeIcon attribute of exactly "true" turns the names into IconCloseNormal and
            // IconCloseDisabled; any other value keeps IconOffNormal and IconOffDisabled.
            // LoadIconImages registers both pairs.
            var iconName = @"IconOff";
            if (XmlUtilites.GetXmlAttribute(menuItemNode, @"closeIcon") == @"true")
            {
                iconName = @"IconClose";
            }
            _offButtonBuilder =
                new ButtonBuilder(
                    locator,
                    buttonOffApplication,
                    _topBarData.TopBarHeight,
                    iconName +  @"Normal",
                    iconName + @"Disabled",
                    0.6);

            // With a null node, the panes, values, signal and alarm buttons are all skipped, so
            // _alarmData, _recordData and _eventData stay null.
            if (null != menuItemNode)
            {
                panes.Load(menuItemNode, locator);
                // Each child section shows only when its Load found menu items; otherwise it
                // collapses and takes no layout space.
                _topBarData.PanesVisibility = panes.HasMenuItems
                                                      ? Visibility.Visible
                                                      : Visibility.Collapsed;
                // The values child reads its own Values sub-node, while panes reads the whole menu
                // node.
                values.Load(menuItemNode.SelectSingleNode(@"Values"), locator);
                _topBarData.ValuesVisibility = values.HasMenuItems
                                                       ? Visibility.Visible
                                                       : Visibility.Collapsed;
                AddSignalButtons(menuItemNode.SelectSingleNode(@"SignalButtons"), locator);
                AddAlarmButtons(
                    locator,
                    menuItemNode.SelectNodes(@"AlarmButtons/AlarmButton"));
            }

            // Language support is optional: with no ILanguageManager service, no tooltips are set
            // through OnLanguageChanged.
            _languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (null != _languageManager)
            {
                _languageManager.Advice(this);
            }

            // Window-state tracking keeps the normalize/maximize icon in line with the real window
            // state. The Loaded handler also sets the first icon and checks for pending alarm
            // messages.
            Application.Current.MainWindow.StateChanged += MainWindow_StateChanged;
            Application.Current.MainWindow.Loaded += MainWindow_Loaded;

            // Set last, so IObjectInfo sub-object queries are only valid after Load.
            _enumObjects = new object[] {values};
        }

        /// <summary>
        /// The alarm section shows whenever at least one AlarmButton node exists. The buttons are
        /// only wired up if a proxy service is found, so the section can be visible with no buttons
        /// set up.
        /// </summary>
        private void AddAlarmButtons(IServiceLocator locator, XmlNodeList alarmButtonNodes)
        {
            if (null != alarmButtonNodes)
            {
                _topBarData.AlarmButtonsVisibility = alarmButtonNodes.Count > 0
                                                             ? Visibility.Visible
                                                             : Visibility.Collapsed;

                // IProcessProxyManager is preferred and supports every alarm name.
                // IDepthAlarmProxy is only tried when it is missing, and it supports Depth alone.
                if (locator.LocateService(typeof(IProcessProxyManager)) is IProcessProxyManager processProxyManager)
                {
                    // Value text height is 30% of the bar height; with a bar height of 40 this
                    // gives 12.
                    var valueHeight = _topBarData.TopBarHeight * 0.3;
                    foreach (XmlNode alarmButtonNode in alarmButtonNodes)
                    {
                        InitializeSaAlarmButton(locator, alarmButtonNode, valueHeight, processProxyManager);
                    }
                }
                else
                {
                    var depthAlarmProxy = locator.LocateService(typeof(IDepthAlarmProxy)) as IDepthAlarmProxy;
                    if (null != depthAlarmProxy)
                    {
                        var valueHeight = _topBarData.TopBarHeight * 0.3;
                        foreach (XmlNode alarmButtonNode in alarmButtonNodes)
                        {
                            InitializeSaAlarmButton(locator, alarmButtonNode, valueHeight, depthAlarmProxy);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Depth-only variant used with IDepthAlarmProxy; any other name on the node is silently
        /// ignored.
        /// </summary>
        private void InitializeSaAlarmButton(
            IServiceLocator locator,
            XmlNode alarmButtonNode,
            double valueHeight,
            IDepthAlarmProxy depthAlarmProxy)
        {
            // Only an attribute value of exactly "true" shows the button; a missing attribute or
            // any other value collapses it.
            var visibile = XmlUtilites.GetXmlAttribute(alarmButtonNode, @"visible") == @"true"
                               ? Visibility.Visible
                               : Visibility.Collapsed;

            switch (XmlUtilites.GetXmlAttribute(alarmButtonNode, @"name"))
            {
                case @"Depth":
                    {
                        BottomAlarm.DataContext = new SaAlarmButtonViewModel(
                            locator,
                            SaAlarmButtonType.Depth,
                            valueHeight,
                            depthAlarmProxy.SaAlarmAdapter(),
                            null);
                        BottomAlarm.Visibility = visibile;
                    }
                    break;
            }
        }

        /// <summary>
        /// Variant used with IProcessProxyManager. Each case gives one of three alarm controls its
        /// own view model built on the proxy's alarm adapter.
        /// </summary>
        private void InitializeSaAlarmButton(
            IServiceLocator locator,
            XmlNode alarmButtonNode,
            double valueHeight,
            IProcessProxyManager processProxyManager)
        {
            var visibile = XmlUtilites.GetXmlAttribute(alarmButtonNode, @"visible") == @"true"
                               ? Visibility.Visible
                               : Visibility.Collapsed;

            switch (XmlUtilites.GetXmlAttribute(alarmButtonNode, @"name"))
            {
                // Only the Track button also gets an alarm list, built from the position-objects
                // adapter; the others pass null.
                case @"Track":
                    {
                        TrackAlarm.DataContext = new SaAlarmButtonViewModel(
                            locator,
                            SaAlarmButtonType.Track,
                            valueHeight,
                            processProxyManager.SaAlarmAdapter(),
                            new AlarmList(processProxyManager.PositionObjectsAdapter()));
                        TrackAlarm.Visibility = visibile;
                    } 
                    break;
                // Depth and Bottom both target BottomAlarm. If both nodes are present, the later
                // node in document order replaces the earlier view model and visibility.
                case @"Depth":
                    {
                        BottomAlarm.DataContext = new SaAlarmButtonViewModel(
                            locator,
                            SaAlarmButtonType.Depth,
                            valueHeight,
                            processProxyManager.SaAlarmAdapter(),
                            null);
                        BottomAlarm.Visibility = visibile;
                    }
                    break;
                case @"Bottom":
                    {
                        BottomAlarm.DataContext = new SaAlarmButtonViewModel(
                            locator,
                            SaAlarmButtonType.Bottom,
                            valueHeight,
                            processProxyManager.SaAlarmAdapter(),
                            null);
                        BottomAlarm.Visibility = visibile;
                    }
                    break;
                case @"Object":
                    {
                        ObjectAlarm.DataContext = new SaAlarmButtonViewModel(
                            locator,
                            SaAlarmButtonType.Object,
                            valueHeight,
                            processProxyManager.SaAlarmAdapter(),
                            null);
                        ObjectAlarm.Visibility = visibile;
                    }
                    break;
            }
        }

        #endregion

        #region Implementation of IObjectInfo

        /// <summary>
        /// No class id, meta object or owner is reported; callers get null for these.
        /// </summary>
        string IObjectInfo.CLSID => null;

        private string _description = @"The TopBar";
        string IObjectInfo.Description
        {
            get => _description;
            set => _description = value;
        }

        /// <summary>
        /// Returns the array itself, not a copy. Before Load it is null, so enumeration and
        /// SubObjectsCount rely on Load having run.
        /// </summary>
        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = _enumObjects;
        }

        int IObjectInfo.SubObjectsCount => _enumObjects.Length;

        /// <summary>
        /// Auto-property kept only for callers; nothing in this control reads it.
        /// </summary>
        int IObjectInfo.ID { get; set; }

        object IObjectInfo.MetaObject => null;

        private string _name = @"TopBar";
        string IObjectInfo.Name
        {
            get => _name;
            set => _name = value;
        }

        object IObjectInfo.Owner => null;

        #endregion Implementation of IObjectInfo

        #region Implementation of IPersistStateDN

        /// <summary>
        /// Each branch wraps the raw context in a ParamStg and hands the values child the sub-key
        /// named by that child's IObjectInfo.Name. The reported result is always the values
        /// child's.
        /// </summary>
        public void LoadState_r(
            object pUnkStateContext,
            int persistStateFlag,
            object pIUnkClientsEnum,
            out int result)
        {
            var stateContext = new ParamStg(pUnkStateContext);
            // When the constructClientObjects bit is set in the flags, only the values child is
            // loaded and the alarm helper is skipped.
            if ((((PersistStateFlags)persistStateFlag) & PersistStateFlags.constructClientObjects) != 0)
            {
                values.LoadState_r(
                    stateContext.OpenKey(((IObjectInfo)values).Name),
                    persistStateFlag,
                    pIUnkClientsEnum,
                    out result);
            }
            else
            {
                // The alarm helper gets the unwrapped context and its own result is discarded; it
                // is skipped entirely if Load built no alarm helper.
                _alarmData?.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out _);
                values.LoadState_r(
                    stateContext.OpenKey(((IObjectInfo)values).Name),
                    persistStateFlag,
                    pIUnkClientsEnum,
                    out result);
            }
        }

        /// <summary>
        /// Only the values child is saved, under the sub-key named by its IObjectInfo.Name; the
        /// alarm helper has no part in saving.
        /// </summary>
        public void SaveState_r(
            object pUnkStateContext,
            int persistStateFlag,
            object pIUnkClientsEnum,
            out int result)
        {
            var stateContext = new ParamStg(pUnkStateContext);
            values.SaveState_r(
                stateContext.OpenKey(((IObjectInfo)values).Name),
                persistStateFlag,
                pIUnkClientsEnum,
                out result);
        }

        #endregion Implementation of IPersistStateDN

        #region Implementation of ITopBar

        /// <summary>
        /// Exposes the values child so other components can register items into it.
        /// </summary>
        public IRegisterMenuItem TopBarValues => values;

        string ITopBar.ProductSubText
        {
            get
            {
                return _topBarData.ProductSubText;
            }
            // A null or empty value hides the text but keeps the previous ProductSubText, so the
            // getter still returns the old string. Hidden, unlike Collapsed, keeps the space in
            // the layout.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _topBarData.ProductSubTextVisibility = Visibility.Hidden;
                }
                else
                {
                    _topBarData.ProductSubText = value;
                    _topBarData.ProductSubTextVisibility = Visibility.Visible;
                }
            }
        }

        #region Implementation of ITopBar

        /// <summary>
        /// Does nothing until AddSignalButtons has created the alarm helper.
        /// </summary>
        public void OpenAlarmForm(MessageType messageType = MessageType.MTNone)
        {
            _alarmData?.OpenAlarmForm(messageType);
        }

        #endregion Implementation of ITopBar

        #endregion

        /// <summary>
        /// Registers the Normal and Disabled icon names used across the menu UI. These include the
        /// top-bar buttons and also pane, form and object-flap icons, so this must run before any
        /// builder uses a name. Each Load call registers the names again.
        /// </summary>
        private static void LoadIconImages()
        {
            IconImages.Add(@"IconMenuOnOffNormal");
            IconImages.Add(@"IconMenuOnOffDisabled");
            IconImages.Add(@"IconRecordingNormal");
            IconImages.Add(@"IconRecordingDisabled");
            IconImages.Add(@"IconRecordingOffNormal");
            IconImages.Add(@"IconRecordingOffDisabled");
            IconImages.Add(@"IconEventAnnotationNormal");
            IconImages.Add(@"IconEventAnnotationDisabled");
            IconImages.Add(@"IconAlarmOffNormal");
            IconImages.Add(@"IconAlarmOffDisabled");
            IconImages.Add(@"IconAlarmWarningNormal");
            IconImages.Add(@"IconAlarmWarningDisabled");
            IconImages.Add(@"IconAlarmErrorNormal");
            IconImages.Add(@"IconAlarmErrorDisabled");
            IconImages.Add(@"IconSnapshotNormal");
            IconImages.Add(@"IconSnapshotDisabled");
            IconImages.Add(@"IconHelpNormal");
            IconImages.Add(@"IconHelpDisabled");
            IconImages.Add(@"IconMinimizeNormal");
            IconImages.Add(@"IconMinimizeDisabled");
            IconImages.Add(@"IconMaximizeNormal");
            IconImages.Add(@"IconMaximizeDisabled");
            IconImages.Add(@"IconNormalizeNormal");
            IconImages.Add(@"IconNormalizeDisabled");
            IconImages.Add(@"IconOffNormal");
            IconImages.Add(@"IconOffDisabled");
            IconImages.Add(@"IconCloseNormal");
            IconImages.Add(@"IconCloseDisabled");
            IconImages.Add(@"IconPinOnNormal");
            IconImages.Add(@"IconPinOnDisabled");
            IconImages.Add(@"IconPinOffNormal");
            IconImages.Add(@"IconPinOffDisabled");
            IconImages.Add(@"IconSaViewAllNormal");
            IconImages.Add(@"IconSaViewAllDisabled");
            IconImages.Add(@"IconSaViewMaximizeUpperLeftNormal");
            IconImages.Add(@"IconSaViewMaximizeUpperLeftDisabled");
            IconImages.Add(@"IconSaViewMaximizeUpperRightNormal");
            IconImages.Add(@"IconSaViewMaximizeUpperRightDisabled");
            IconImages.Add(@"IconSaViewMaximizeLowerLeftNormal");
            IconImages.Add(@"IconSaViewMaximizeLowerLeftDisabled");
            IconImages.Add(@"IconSaViewMaximizeLowerRightNormal");
            IconImages.Add(@"IconSaViewMaximizeLowerRightDisabled");
            IconImages.Add(@"IconSaViewZoomNormal");
            IconImages.Add(@"IconSaViewZoomDisabled");
            IconImages.Add(@"IconSaViewVerticalSliceNormal");
            IconImages.Add(@"IconSaViewVerticalSliceDisabled");
            IconImages.Add(@"IconDepthPaneNormal");
            IconImages.Add(@"IconDepthPaneDisabled");
            IconImages.Add(@"IconBiomassPaneNormal");
            IconImages.Add(@"IconBiomassPaneDisabled");
            IconImages.Add(@"IconBottomHardnessPaneNormal");
            IconImages.Add(@"IconBottomHardnessPaneDisabled");
            IconImages.Add(@"IconColorPaneNormal");
            IconImages.Add(@"IconColorPaneDisabled");
            IconImages.Add(@"IconZoomPaneNormal");
            IconImages.Add(@"IconZoomPaneDisabled");
            IconImages.Add(@"IconHistoryNormal");
            IconImages.Add(@"IconHistoryDisabled");
            IconImages.Add(@"IconSizeDistributionNormal");
            IconImages.Add(@"IconSizeDistributionDisabled");
            IconImages.Add(@"IconTargetPositionNormal");
            IconImages.Add(@"IconTargetPositionDisabled");
            IconImages.Add(@"IconFrequencyResponsePaneNormal");
            IconImages.Add(@"IconFrequencyResponsePaneDisabled");
            IconImages.Add(@"IconTargetPositionConeNormal");
            IconImages.Add(@"IconTargetPositionConeDisabled");
            IconImages.Add(@"FormIconCloseNormal");
            IconImages.Add(@"FormIconCloseDisabled");
            IconImages.Add(@"FormIconHelpNormal");
            IconImages.Add(@"FormIconHelpDisabled");
            IconImages.Add(@"FormIconMaximizeNormal");
            IconImages.Add(@"FormIconMaximizeDisabled");
            IconImages.Add(@"FormIconMinimizeNormal");
            IconImages.Add(@"FormIconMinimizeDisabled");
            IconImages.Add(@"FormIconNormalizeNormal");
            IconImages.Add(@"FormIconNormalizeDisabled");
            IconImages.Add(@"PaneIconCloseNormal");
            IconImages.Add(@"PaneIconCloseDisabled");
            IconImages.Add(@"PaneIconReArrangeNormal");
            IconImages.Add(@"PaneIconReArrangeDisabled");
            IconImages.Add(@"PaneIconConfigureNormal");
            IconImages.Add(@"PaneIconConfigureDisabled");
            IconImages.Add(@"ObjectFlapAlarmHistoryNormal");
            IconImages.Add(@"ObjectFlapAlarmHistoryDisabled");
            IconImages.Add(@"ObjectFlapAudioSignalOffNormal");
            IconImages.Add(@"ObjectFlapAudioSignalOffDisabled");
            IconImages.Add(@"ObjectFlapDisableAlarmNormal");
            IconImages.Add(@"ObjectFlapDisableAlarmDisabled");
            IconImages.Add(@"ObjectFlapMoreNormal");
            IconImages.Add(@"ObjectFlapMoreDisabled");
            IconImages.Add(@"ObjectFlapPriorityTargetNormal");
            IconImages.Add(@"ObjectFlapPriorityTargetDisabled");
        }

        /// <summary>
        /// Method to fill information about the TopBar signal buttons
        ///     Record button         Line No = 1
        ///     Snapshot button       Line No = 1
        ///     Event button          Line No = 1
        ///     AlarmButton/Events    Line No = 2
        ///     Alarm status button   Line No = 2
        /// These buttons are positioned in the grid, shown dynamically after setup (which buttons are visibility or not)
        /// </summary>
        /// <param name="xmlSignalButtonsNode">Xml Node to load info from</param>
        /// <param name="locator"></param>
        private void AddSignalButtons(
            XmlNode xmlSignalButtonsNode,
            IServiceLocator locator)
        {
            // Defaults before reading the node: record, snapshot and event start collapsed, while
            // the alarm button is always visible.
            _recordButtonBuilder.Visibility = Visibility.Collapsed;
            _snapshotButtonBuilder.Visibility = Visibility.Collapsed;
            _eventButtonBuilder.Visibility = Visibility.Collapsed;
            _alarmButtonBuilder.Visibility = Visibility.Visible;

            // The alarm helper is created before any early return, so it exists even when the node
            // is missing or has no SignalButton entries.
            _alarmData = new AlarmData(locator, _alarmButtonBuilder, this);
            if (null == xmlSignalButtonsNode) return;
            if (false == xmlSignalButtonsNode.HasChildNodes) return;
            XmlNodeList xmlSignalButtonNodes = xmlSignalButtonsNode.SelectNodes(@"SignalButton");
            if (null == xmlSignalButtonNodes) return;
            if (0 >= xmlSignalButtonNodes.Count) return;
            // Only switched to Visible here; when there are no entries it keeps whatever value
            // TopBarData already had.
            _topBarData.SignalButtonsVisibility = Visibility.Visible;
            // Nodes without a name attribute are dropped here, so the switch below only sees named
            // entries.
            var signalButtonNameAttributes =
                from signalButtonNode in xmlSignalButtonNodes.Cast<XmlNode>()
                select signalButtonNode.Attributes[@"name"]
                into nameAttribute
                where (null != nameAttribute)
                select nameAttribute;
            foreach (var signalButtonNameAttribute in signalButtonNameAttributes)
            {
                // Names match case-sensitively; unknown names are ignored. A repeated Recording or
                // Event entry creates a new helper that replaces the earlier one.
                switch (signalButtonNameAttribute.InnerText)
                {
                    case @"Recording":
                        {
                            _recordButtonBuilder.Visibility = Visibility.Visible;
                            _recordData = new RecordData(locator, _recordButtonBuilder);
                        }
                        break;

                    // Snapshot only becomes visible; no helper object is created for it here.
                    case @"Snapshot":
                        {
                            _snapshotButtonBuilder.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    case @"Event":
                        {
                            _eventButtonBuilder.Visibility = Visibility.Visible;
                            _eventData = new EventData(locator, _eventButtonBuilder);
                        }
                        break;
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// The first icon is set once the window is loaded, because StateChanged does not fire for
        /// the initial state.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SetNormalizeMaximizeButtonIcon();
            _alarmData?.CheckMessages();
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            SetNormalizeMaximizeButtonIcon();
        }

        private void SetNormalizeMaximizeButtonIcon()
        {
            // Normal shows the maximize set and Maximized shows the normalize set, so the icon
            // shows the action a click will take. Minimized leaves the current icon as it is.
            switch (Application.Current.MainWindow.WindowState)
            {
                case WindowState.Normal:
                    _normalizeMaximizeButtonBuilder.SelectIconSet(@"maximize");
                    break;
                case WindowState.Maximized:
                    _normalizeMaximizeButtonBuilder.SelectIconSet(@"normalize");
                    break;
            }
        }

        private void ButtonHelpClick(object sender, RoutedEventArgs e)
        {
            // TopBarData receives this control to show help for it.
            _topBarData.ShowHelp(this);
        }

        private void ButtonMinimizeClick(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// The icon follows through MainWindow_StateChanged.
        /// </summary>
        private void ButtonNormalizeMaximizeClick(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow;
            // Maximized goes to Normal, and any other state goes to Maximized. The icon then
            // follows through MainWindow_StateChanged, not here.
            mainWindow.WindowState = mainWindow.WindowState == WindowState.Maximized
                                         ? WindowState.Normal
                                         : WindowState.Maximized;
        }

        private void ButtonOffApplicationClick(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Close();
        }

        #endregion Event Handlers

        #region TopBar logo event handlers

        private void Logo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down, which holds because this runs from
            // the MouseLeftButtonDown event.
            Application.Current.MainWindow.DragMove();
        }

        #endregion TopBar logo event handlers

        #region TopBar alarm button

        private void ButtonAlarmClick(object sender, RoutedEventArgs e)
        {
            // Opens the alarm form with no message type filter.
            _alarmData?.OpenAlarmForm(MessageType.MTNone);
        }

        #endregion TopBar alarm button

        #region TopBar recording button

        private void ButtonRecordClick(object sender, RoutedEventArgs e)
        {
            // The record button is only made visible by a Recording entry, which is also what
            // creates _recordData.
            _recordData.ToggleRecording();
        }

        #endregion TopBar recording button

        #region TopBar event button

        private void ButtonEventClick(object sender, RoutedEventArgs e)
        {
            // The event button is only made visible by an Event entry, which is also what creates
            // _eventData.
            _eventData.SetEventAnnotation();
        }

        #endregion TopBar event button
    }
}
