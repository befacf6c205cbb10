/*
 * Backs a top-bar alarm button of four kinds (Track, Depth, Bottom, Object) with a view model that
 * binds to the user control. At construction the view model copies state, limits and the audio
 * flag from an ISaAlarmAdapter and subscribes to the adapter's events for that kind. Later events
 * update those values and raise PropertyChanged. Limits are stored raw and formatted through a
 * depth engineering unit, whose unit changes re-notify the bound strings. Every state or audio
 * change is routed through AlarmSoundManager. Two commands open alarm forms from MenuSystem.dll,
 * depending on the click kind and on whether the button is in Alarm.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.IO;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities;
using Lornevia.FormsAndControls;


namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    public partial class SaAlarmButton : UserControl
    {
        public SaAlarmButton()
        {
            // Loads the XAML layout; the view model is created and assigned elsewhere.
            InitializeComponent();
        }
    }

    public class SaAlarmButtonViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These sizes and origins only hold until the constructor replaces them with values
        /// derived from valueHeight.
        /// </summary>
        private double _emSizeValue = 20.0;
        private double _emSizeUnit = 15.0;
        private double _emSizeTitle = 15.0;
        private double _originY = 10.0;
        private double _originYTitle = 10.0;
        private SaAlarmState _saAlarmState = SaAlarmState.Enabled;
        private bool _saAlarmLimit0Visibility = true;
        private readonly IEngineeringUnit _depthUnit;
        private string _saDisabledText = "disabled";
        /// <summary>
        /// A placeholder shown only until the adapter supplies the real limit in InitializeAdapter.
        /// </summary>
        private double _saAlarmLimit0Value = 999.9;
        private double _saAlarmLimit1Value = 999.9;
        /// <summary>
        /// Each view model gets its own sound manager for the WAV file under the application root;
        /// GetFullPath normalises the combined path.
        /// </summary>
        private readonly AlarmSoundManager _alarmSoundManager = new AlarmSoundManager(
            Path.GetFullPath(ApplicationProperties.ApplicationRootPath + @"\Messages\PI50AlarmSound.wav"));

        public event PropertyChangedEventHandler PropertyChanged;

        public SaAlarmButtonViewModel(IServiceLocator locator, SaAlarmButtonType saAlarmButtonType, double valueHeight, ISaAlarmAdapter saAlarmAdapter, IAlarmList alarmList)
        {
            // Limits are read as depths and formatted with "F0". The same unit object serves both
            // limits and both unit labels.
            _depthUnit = new EngineeringUnit("Depth", locator, "F0");
            if (_depthUnit != null)
            {
                _unitChangeSubscription = OnUnitChange;
                ((ISubscriptionServer)_depthUnit).Subscribe(_unitChangeSubscription);
            }

            // The type must be set before InitializeAdapter, because InitializeAdapter picks which
            // adapter properties and events to use from it.
            SaAlarmButtonType = saAlarmButtonType;
            // Assigned before InitializeAdapter, so the PlayAlarm triggered by setting
            // SaAlarmState already receives the list. The list may be null, and every use here
            // checks for that or passes it on.
            _alarmList = alarmList;
            if (_alarmList != null)
            {
                _alarmList.OnAlarmStateChanged += AlarmListOnAlarmStateChanged;
            }

            // Dereferences saAlarmAdapter for every button type, so a null adapter throws here.
            InitializeAdapter(saAlarmAdapter);

            // This re-shows the limit values even when the adapter state is Disabled, which is why
            // AdjustDisabledTextVisibility runs again at the end.
            AdjustValueVisibilities();

            // Units and title are drawn at 72% of the value height. For example, valueHeight 20
            // gives 14.4.
            var imRule = ((float)valueHeight) * 0.72f;
            var titleHeight = ((float)valueHeight) * 0.72f;

            FontUri = GlyphsLabel.GetFontUri("Arial");

            // Each text size is fitted to a height 2 below its line. With valueHeight 20, 'Z' is
            // sized for 18, 12.4 and 12.4.
            EmSizeValue = GlyphsLabel.GetEmSizeForCharacter('Z', "Arial", ((float)valueHeight) - 2.0f);
            EmSizeUnit = GlyphsLabel.GetEmSizeForCharacter('Z', "Arial", imRule - 2.0f);
            EmSizeTitle = GlyphsLabel.GetEmSizeForCharacter('Z', "Arial", titleHeight - 2.0f);

            // Text baselines sit at the bottom of each line. With valueHeight 20, OriginY is 20
            // and OriginYTitle is 16.4.
            OriginY = valueHeight;
            OriginYTitle = titleHeight + 2.0f;

            // Hides the limits and shows the disabled text again if the state is Disabled, undoing
            // the effect of the earlier AdjustValueVisibilities call.
            AdjustDisabledTextVisibility();
        }

        /// <summary>
        /// The isAlarm argument is ignored; the sound manager re-reads the state and alarm list
        /// itself.
        /// </summary>
        private void AlarmListOnAlarmStateChanged(bool isAlarm)
        {
            PlayAlarm();
        }

        public RelayCommand OpenAlarmFormCommand
        {
            get
            {
                // Created once and cached. Single-click can execute only while the button is in
                // Alarm.
                return _openAlarmFormCommand ?? (_openAlarmFormCommand = new RelayCommand(param => OpenAlarmForm(false), param => CanSingleClickOpenAlarmForm()));
            }
        }

        /// <summary>
        /// The form receives whether the button is currently alarming and which kind of button it
        /// is. Depth and Bottom share BottomAlarmForm.
        /// </summary>
        private void OpenAlarmForm(bool doubleClick)
        {
            var formObjects = new object[2] { SaAlarmState == SaAlarmState.Alarm, SaAlarmButtonType };
            switch (SaAlarmButtonType)
            {
                case SaAlarmButtonType.Track:
                    // Track opens its form on any double-click regardless of state. A single click
                    // in Alarm removes an alarm object from the list and re-evaluates the sound.
                    if (doubleClick)
                    {
                        LaunchAlarmDialog("Lornevia.MenuManagement.TopBar.SaAlarmButtons.TrackAlarmForm", formObjects);
                    }
                    else if (SaAlarmState == SaAlarmState.Alarm && _alarmList != null)
                    {
                        _alarmList.RemoveAlarmObject();
                        PlayAlarm();
                    }

                    break;
                case SaAlarmButtonType.Depth:
                    OpenDialog("Lornevia.MenuManagement.TopBar.SaAlarmButtons.BottomAlarmForm", doubleClick, formObjects);
                    break;
                case SaAlarmButtonType.Bottom:
                    OpenDialog("Lornevia.MenuManagement.TopBar.SaAlarmButtons.BottomAlarmForm", doubleClick, formObjects);
                    break;
                case SaAlarmButtonType.Object:
                    // Same rule as OpenDialog: a single click opens the form only in Alarm, and a
                    // double-click only outside Alarm.
                    if (!doubleClick && SaAlarmState == SaAlarmState.Alarm)
                    {
                        LaunchAlarmDialog("Lornevia.MenuManagement.TopBar.SaAlarmButtons.ObjectAlarmForm", formObjects);
                    }
                    else if (doubleClick && (SaAlarmState != SaAlarmState.Alarm))
                    {
                        LaunchAlarmDialog("Lornevia.MenuManagement.TopBar.SaAlarmButtons.ObjectAlarmForm", formObjects);
                    }


                    break;
            }
        }

        private void OpenDialog(string formNamespace, bool doubleClick, object[] formObjects)
        {
            // With no match, for example a double-click while in Alarm, the click does nothing.
            if (!doubleClick && (SaAlarmState == SaAlarmState.Alarm))
            {
                LaunchAlarmDialog(formNamespace, formObjects);
            }
            else if (doubleClick && (SaAlarmState != SaAlarmState.Alarm))
            {
                LaunchAlarmDialog(formNamespace, formObjects);
            }
        }

        private static void LaunchAlarmDialog(string formPath, object[] formObjects)
        {
            // Loads the form by its type name from MenuSystem.dll under the application root and
            // passes formObjects through.
            FormLauncher.Launch(ApplicationProperties.ApplicationRootPath + "\\bin\\MenuSystem.dll", formPath, true, formObjects);
        }

        private bool CanSingleClickOpenAlarmForm()
        {
            return (SaAlarmState == SaAlarmState.Alarm);
        }

        public RelayCommand OpenAlarmFormDoubleClickedCommand
        {
            get
            {
                // No can-execute predicate is given, so double-click is always enabled;
                // OpenAlarmForm decides per state.
                return _openAlarmFormDoubleClickedCommand ?? (_openAlarmFormDoubleClickedCommand = new RelayCommand(param => OpenAlarmForm(true)));
            }
        }

        public SaAlarmButtonType SaAlarmButtonType
        {
            get { return _saAlarmButtonType; }
            // Changing the type re-shows limits for the new kind without checking Disabled, so a
            // Disabled button would show its limits until AdjustDisabledTextVisibility runs again.
            internal set
            {
                _saAlarmButtonType = value;
                AdjustValueVisibilities();
                Notify("SaAlarmButtonType");
            }
        }

        private void AdjustValueVisibilities()
        {
            // Depth and Bottom show both a vertical and a horizontal limit; Track and Object show
            // only the first limit.
            switch (SaAlarmButtonType)
            {
                case SaAlarmButtonType.Depth:
                case SaAlarmButtonType.Bottom:
                    SaAlarmLimit0Visibility = SaAlarmLimit1Visibility = true;
                    break;
                default:
                    SaAlarmLimit0Visibility = true;
                    SaAlarmLimit1Visibility = false;
                    break;
            }
        }

        public SaAlarmState SaAlarmState
        {
            get { return _saAlarmState; }
            // No equality check, so every assignment, even of the same value, re-runs visibility,
            // sound and notification.
            set
            {
                _saAlarmState = value;
                AdjustDisabledTextVisibility();
                PlayAlarm();
                Notify("SaAlarmState");
            }
        }

        public virtual void PlayAlarm()
        {
            // The sound manager decides from the audio flag, the state and the alarm list;
            // _audioIsOn stays false until the adapter sets it.
            _alarmSoundManager.PlayAlarm(_audioIsOn, SaAlarmState, _alarmList);
        }

        private void AdjustDisabledTextVisibility()
        {
            switch (SaAlarmState)
            {
                case SaAlarmState.Disabled:
                    // Disabled hides both limits and shows only the disabled text; any other state
                    // restores the per-type limit layout.
                    SaAlarmLimit0Visibility = SaAlarmLimit1Visibility = false;
                    SaDisabledTextVisibility = true;
                    break;
                default:
                    AdjustValueVisibilities();
                    SaDisabledTextVisibility = false;
                    break;
            }
        }

        public bool SaAlarmLimit0Visibility
        {
            get { return _saAlarmLimit0Visibility; }
            set
            {
                _saAlarmLimit0Visibility = value;
                Notify("SaAlarmLimit0Visibility");
            }
        }

        public bool SaAlarmLimit1Visibility
        {
            get { return _saAlarmLimit1Visibility; }
            set
            {
                _saAlarmLimit1Visibility = value;
                Notify("SaAlarmLimit1Visibility");
            }
        }

        public string SaAlarmLimit0Value
        {
            get
            {
                // Formats the stored raw depth through the current unit, so the text changes when
                // the unit changes even though the stored value does not.
                return _depthUnit.DisplayValueWithoutUnit(_saAlarmLimit0Value);
            }
        }

        public string SaAlarmLimit1Value
        {
            get
            {
                return _depthUnit.DisplayValueWithoutUnit(_saAlarmLimit1Value);
            }
        }

        public string SaAlarmLimit0Unit
        {
            get { return _depthUnit.Unit; }
            // The assigned value is ignored; the unit always comes from _depthUnit, and setting
            // the property only asks bindings to re-read it.
            set { Notify("SaAlarmLimit0Unit"); }
        }

        public string SaAlarmLimit1Unit
        {
            get { return _depthUnit.Unit; }
            set { Notify("SaAlarmLimit1Unit"); }
        }

        public bool SaDisabledTextVisibility
        {
            get { return _saDisabledTextVisibility; }
            set
            {
                _saDisabledTextVisibility = value;
                Notify("SaDisabledTextVisibility");
            }
        }

        public Uri FontUri
        {
            get { return _fontUri; }
            set
            {
                _fontUri = value;
                Notify("FontUri");
            }
        }

        public double EmSizeValue
        {
            get { return _emSizeValue; }
            set
            {
                _emSizeValue = value;
                Notify("EmSizeValue");
            }
        }

        public double OriginY
        {
            get { return _originY; }
            set
            {
                _originY = value;
                Notify("OriginY");
            }
        }

        public double EmSizeUnit
        {
            get { return _emSizeUnit; }
            set
            {
                _emSizeUnit = value;
                Notify("EmSizeUnit");
            }
        }

        public string SaDisabledText
        {
            get { return _saDisabledText; }
            set
            {
                _saDisabledText = value;
                Notify("SaDisabledText");
            }
        }

        public double OriginYTitle
        {
            get { return _originYTitle; }
            set
            {
                _originYTitle = value;
                Notify("OriginYTitle");
            }
        }

        public double EmSizeTitle
        {
            get { return _emSizeTitle; }
            set
            {
                _emSizeTitle = value;
                Notify("EmSizeTitle");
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

        protected void Notify(string propertyName)
        {
            // Raises nothing when no binding has subscribed yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A unit change alters the display of both limits and both unit labels, so all four are
        /// re-notified.
        /// </summary>
        public void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
        {
            Notify("SaAlarmLimit0Value");
            Notify("SaAlarmLimit1Value");
            Notify("SaAlarmLimit0Unit");
            Notify("SaAlarmLimit1Unit");
        }

        internal void InitializeAdapter(ISaAlarmAdapter saAlarmAdapter)
        {
            // Depth and Bottom both read the adapter's Bottom settings. Each kind sets _audioIsOn
            // before SaAlarmState, so the PlayAlarm in the state setter sees the adapter's audio
            // flag. Handlers are added on every call, so a second call adds a second set.
            switch (SaAlarmButtonType)
            {
                case SaAlarmButtonType.Track:
                    _audioIsOn = saAlarmAdapter.AudioAlarmForTracksIsOn;
                    SaAlarmState = saAlarmAdapter.TrackAlarmState;
                    _saAlarmLimit0Value = saAlarmAdapter.TrackAlarmLimit;
                    Notify("SaAlarmLimit0Value");
                    saAlarmAdapter.OnTrackAlarmState += SaAlarmAdapterOnAlarmState;
                    saAlarmAdapter.OnTrackAlarmLimit += SaAlarmAdapterOnAlarmLimit0;
                    saAlarmAdapter.OnTrackAlarmAudioOn += SaAlarmAdapterOnAlarmAudioOn;
                    break;
                case SaAlarmButtonType.Depth:
                    SetAlarmSettings(saAlarmAdapter);
                    break;
                case SaAlarmButtonType.Bottom:
                    SetAlarmSettings(saAlarmAdapter);
                    break;
                case SaAlarmButtonType.Object:
                    _audioIsOn = saAlarmAdapter.AudioAlarmForObjectsIsOn;
                    SaAlarmState = saAlarmAdapter.ObjectAlarmState;
                    _saAlarmLimit0Value = saAlarmAdapter.ObjectAlarmLimit;
                    Notify("SaAlarmLimit0Value");
                    saAlarmAdapter.OnObjectAlarmState += SaAlarmAdapterOnAlarmState;
                    saAlarmAdapter.OnObjectAlarmLimit += SaAlarmAdapterOnAlarmLimit0;
                    saAlarmAdapter.OnObjectAlarmAudioOn += SaAlarmAdapterOnAlarmAudioOn;
                    break;
            }
        }

        private void SetAlarmSettings(ISaAlarmAdapter saAlarmAdapter)
        {
            // Vertical limit maps to limit 0 and horizontal to limit 1, matching the two values
            // shown for Depth and Bottom.
            _audioIsOn = saAlarmAdapter.AudioAlarmForBottomsIsOn;
            SaAlarmState = saAlarmAdapter.BottomAlarmState;
            _saAlarmLimit0Value = saAlarmAdapter.BottomAlarmVerticalLimit;
            _saAlarmLimit1Value = saAlarmAdapter.BottomAlarmHorizontalLimit;
            Notify("SaAlarmLimit0Value");
            Notify("SaAlarmLimit1Value");
            saAlarmAdapter.OnBottomAlarmState += SaAlarmAdapterOnAlarmState;
            saAlarmAdapter.OnBottomAlarmVerticalLimit += SaAlarmAdapterOnAlarmLimit0;
            saAlarmAdapter.OnBottomAlarmHorizontalLimit += SaAlarmAdapterOnBottomAlarmHorizontalLimit;
            saAlarmAdapter.OnBottomAlarmAudioOn += SaAlarmAdapterOnAlarmAudioOn;
        }

        private void SaAlarmAdapterOnAlarmAudioOn(bool audioIsOn)
        {
            // Re-evaluates the sound at once, so turning audio on or off takes effect without
            // waiting for a state change.
            _audioIsOn = audioIsOn;
            PlayAlarm();
        }

        private void SaAlarmAdapterOnAlarmLimit0(double alarmLimit)
        {
            _saAlarmLimit0Value = alarmLimit;
            Notify("SaAlarmLimit0Value");
        }

        private void SaAlarmAdapterOnBottomAlarmHorizontalLimit(double alarmLimit)
        {
            _saAlarmLimit1Value = alarmLimit;
            Notify("SaAlarmLimit1Value");
        }

        private void SaAlarmAdapterOnAlarmState(SaAlarmState saAlarmStateEventArgs)
        {
            // Shared by all four button kinds; which adapter event feeds it is chosen in
            // InitializeAdapter.
            SaAlarmState = saAlarmStateEventArgs;
            PlayAlarm();
        }

        private Uri _fontUri;
        private SaAlarmButtonType _saAlarmButtonType;
        private bool _saAlarmLimit1Visibility;
        private bool _saDisabledTextVisibility;
        private RelayCommand _openAlarmFormCommand;
        private RelayCommand _openAlarmFormDoubleClickedCommand;
        private Visibility _textVisibility;
        /// <summary>
        /// May be null. It is the list that the constructor subscribes to and that the sound
        /// manager reads.
        /// </summary>
        private readonly IAlarmList _alarmList;
        /// <summary>
        /// Keeps the delegate passed to Subscribe on the depth unit referenced for the view model's
        /// lifetime.
        /// </summary>
        private readonly SubscriptionDataChanged _unitChangeSubscription;
        private bool _audioIsOn;
    }
}
