/*
 * View model behind the bottom bar. It exposes bar height, visibility, date and time text,
 * tooltip, screen-curtain opacity and echogram colors, raising PropertyChanged for each so the
 * XAML bindings refresh. Load wires it to services from the locator: the selected-mode parameter,
 * the language manager, a DateAndTimeManager, the palette manager and a ScreenOpacity helper. Mode
 * notifications become calls on the parent's IBottomBarModes members, while clock and palette
 * events are copied into bound properties. UseUTC is the one setting that can be changed before
 * Load; the other services exist only after it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.BottomBar
{
    public class BottomBarData : INotifyPropertyChanged, IMenu, IParameterSubscriber2, ILanguageUser, IScreenOpacity, IPaletteObserver
    {
        private DateAndTimeManager _dateAndTimeManager;
        /// <summary>
        /// Used until Load replaces it from the menu node's height attribute.
        /// </summary>
        private double _bottomBarHeight = 30;
        private string _dateAndTime = ""; 
        private string _toolTipText = "";
        private Visibility _barVisibility;
        private readonly IBottomBarModes _parent;
        private IParameterServerDN _parameterServer;
        /// <summary>
        /// Filled by Subscribe_r in Load; notifications carrying any other cookie are ignored.
        /// </summary>
        private int _modeCookie;
        /// <summary>
        /// Last selected mode, kept so that a rebuilt tab list can be reselected; it is null until
        /// the first value notification.
        /// </summary>
        private string _selection;

        /// <summary>
        /// The manager exists only after Load, so a value set earlier is stored here and passed on
        /// by Load.
        /// </summary>
        private bool _useUtc;
        public bool UseUTC
        {
            get { return _useUtc; }
            set 
            { 
                _useUtc = value;

                if (_dateAndTimeManager != null)
                    _dateAndTimeManager.UseUTC = value;
            }
        }

        private double _screenCurtainOpacity;
        public double ScreenCurtainOpacity
        {
            get { return _screenCurtainOpacity; }
            set
            {
                _screenCurtainOpacity = value;
                Notify("ScreenCurtainOpacity");
            }
        }

        public Visibility BarVisibility
        {
            get { return _barVisibility; }
            set
            {
                _barVisibility = value;
                Notify("BarVisibility");
            }
        }

        public BottomBarData(IBottomBarModes parent)
        {
            _parent = parent;
        }

        public double BottomBarHeight
        {
            get { return _bottomBarHeight; }
            set
            {
                _bottomBarHeight = value;
                Notify("BottomBarHeight");
            }
        }

        public string DateAndTime
        {
            get { return _dateAndTime; }
            set
            {
                _dateAndTime = value;
                Notify("DateAndTime");
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                Notify("ToolTipText");
            }
        }

        private List<Color> _echoColors = null;
        public List<Color> MyEchoColors
        {
            get { return _echoColors; }

            set
            {
                _echoColors  = value;
                Notify("MyEchoColors");
            }
        }


        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Implementation of IMenu

        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (menuItemNode != null)
            {
                // When the height attribute is missing, the string "0.027" is used instead, and
                // WpfScreenMeasure.Dimension converts that string into the bar height.
                BottomBarHeight =
                    WpfScreenMeasure.Dimension(XmlHelpers.GetAttribute(menuItemNode, "height", "0.027"));
            }
            else
            {
                // A null node only collapses the bar; the subscriptions and managers below are
                // still set up.
                BarVisibility = Visibility.Collapsed;
            }

            // Parameter
            _parameterServer = locator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;

            int res = 0;
            if (_parameterServer != null)
            {
                // The server writes the subscription cookie into _modeCookie. Without a parameter
                // server the cookie stays 0, and the tab list is never filled from here.
                _parameterServer.Subscribe_r("WindowManager/ModeControl/SelectedMode", this, ref _modeCookie, ref res);
            }

            ILanguageManager languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (languageManager != null)
            {
                languageManager.Advice(this);
            }

            // The manager starts its clock at once, but the handler is attached afterwards, so the
            // bound text first changes on the next tick or parameter update.
            _dateAndTimeManager = new DateAndTimeManager(locator);
            _dateAndTimeManager.UseUTC = _useUtc;
            _dateAndTimeManager.OnDateAndTimeChanged += DateAndTimeManagerOnDateAndTimeChanged;

            // List with the colors for the echogram color scale
            IGlobalDisplayCtrl globalDisplay = locator.LocateService(typeof(IGlobalDisplayCtrl)) as IGlobalDisplayCtrl;
            if (globalDisplay != null)
            {
                object pUnk;
                globalDisplay.GetUnitPtr("Palette", out pUnk);
                IPaletteManager paletteManager = pUnk as IPaletteManager;
                if (paletteManager != null)
                {
                    paletteManager.Attach(this);
                    // to get the inital color table
                    Int32[] colors = new Int32[256];
                    paletteManager.GetColorTable(ref colors);
                    NotifyPaletteChanged(colors);
                }
            }

            // The instance is not kept here; it is given the locator and this object.
            new ScreenOpacity(locator, this);
        }

        private void DateAndTimeManagerOnDateAndTimeChanged(object sender, EventArgs e)
        {
            // The manager sets its tooltip before its date text and raises this event from the
            // date setter, so both values read here are current.
            DateAndTime = _dateAndTimeManager.DateAndTime;
            ToolTipText = _dateAndTimeManager.ToolTipText;
        }

        public bool HasMenuItems
        {
            get { return true; }
            set { }
        }

        #endregion

        #region Implementation of IParameterSubscriber

        /// <summary>
        /// Only the ValueList attribute of the mode subscription rebuilds the tabs. The value is
        /// split on semicolons, the tabs are cleared and refilled in order, and the previous
        /// selection is reapplied. For example, "A;B" yields two tabs, and because Split keeps
        /// empty pieces, "A;;B" also adds an empty-named tab. Before any value notification has
        /// arrived, the reselect passes null.
        /// </summary>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
            if (lCookie == _modeCookie)
            {
                if ((bstrAttribName == "ValueList") && (_parent != null))
                {
                    string[] valueList = ((string) vAttribValue).Split(";".ToCharArray());
                    _parent.Clear();
                    foreach (string valueItem in valueList)
                    {
                        _parent.Add(valueItem);
                    }

                    _parent.Select(_selection);
                }
            }
        }

        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            if (lCookie == _modeCookie)
            {
                // The selection is stored after it is applied, so a later ValueList rebuild can
                // restore it.
                _parent.Select((string) vPar);
                _selection = (string) vPar;
            }
        }

        #endregion

        #region Implementation of ILanguageUser
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // Language changes that arrive before Load are dropped, because the manager does not
            // exist yet.
            if(_dateAndTimeManager != null)
                _dateAndTimeManager.LanguageChanged();
        }
        #endregion


        // Implementation of IPaletteObserver
        public void NotifyPaletteChanged(int[] saColorTable)
        {
            // The 64 colors come from entries 1 to 64, skipping entry 0, so the table needs at
            // least 65 entries. Each entry packs red in the low byte, green in the next and blue
            // in the third; for example, 0x00FF8040 gives red 0x40, green 0x80 and blue 0xFF.
            List<Color> colors = new List<Color>();
            for (int pos = 0; pos < 64; pos++)
            {
                int curColor = saColorTable[pos + 1];
                var red = (byte) ((curColor & 0xff));
                var greeen = (byte) ((curColor & 0xff00) >> 8);
                var blue = (byte) ((curColor & 0xff0000) >> 16);

                colors.Add(Color.FromRgb(red, greeen, blue));
            }

            // A new list is assigned each time, so bindings receive a fresh reference rather than
            // a mutated one.
            MyEchoColors = colors;
        }
    }
}
