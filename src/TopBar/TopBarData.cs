/*
 * Holds the bindable state of the top bar: seven logo letter geometries, visibilities for letter
 * positions 4 to 6, the visibilities of the company marks and button areas, the bar height and a
 * product sub text. Load reads an XML menu node for the height and help topic, then reads a Logo
 * child whose company attribute shows one company mark and whose product attribute selects one
 * letter geometry per character from the application resources. Every setter and Load raise
 * PropertyChanged with the matching property name so bound views refresh. ShowHelp depends on the
 * help manager that Load locates.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.TopBar
{
    public class TopBarData : INotifyPropertyChanged, IMenu
    {
        #region Fields

        /// <summary>
        /// Set only in Load, from the locator; stays null if Load never gets a locator or the
        /// service is not an IHelpMgr.
        /// </summary>
        private IHelpMgr _helpManager;
        private string _helpTopic = "";
        /// <summary>
        /// One slot per logo letter position; slot i is exposed as LogoLetter{i}.
        /// </summary>
        private readonly GeometryGroup[] _logoLetters = new GeometryGroup[7];
        /// <summary>
        /// Covers only letter positions 4 to 6: slot k is exposed as Visibility{k + 4}, so slot 0
        /// backs Visibility4. Slots start as Visibility.Visible, the enum's default value, until
        /// Load sets them.
        /// </summary>
        private readonly Visibility[] _visibilityLetters = new Visibility[7];
        private Visibility _signalButtonsVisibility = Visibility.Collapsed;
        private double _topBarHeight = 50d;
        private Visibility _alarmButtonsVisibility = Visibility.Collapsed;
        /// <summary>
        /// This field and _panesVisibility have no initializer, so both start as
        /// Visibility.Visible.
        /// </summary>
        private Visibility _valuesVisibility;
        private Visibility _panesVisibility;
        private Visibility _lorneviaVisibility = Visibility.Collapsed;
        private Visibility _kmVisibility = Visibility.Collapsed;
        private string _productSubText = "SERVER";
        /// <summary>
        /// Hidden still reserves layout space for the sub text, unlike Collapsed.
        /// </summary>
        private Visibility _productSubTextVisibility = Visibility.Hidden;

        #endregion

        #region Properties

        public GeometryGroup LogoLetter0
        {
            get { return _logoLetters[0]; }
            set 
            { 
                _logoLetters[0] = value;
                Notify("LogoLetter0"); 
            }
        }

        public GeometryGroup LogoLetter1
        {
            get { return _logoLetters[1]; }
            set 
            { 
                _logoLetters[1] = value;
                Notify("LogoLetter1"); 
            }
        }

        public GeometryGroup LogoLetter2
        {
            get { return _logoLetters[2]; }
            set 
            { 
                _logoLetters[2] = value;
                Notify("LogoLetter2"); 
            }
        }

        public GeometryGroup LogoLetter3
        {
            get { return _logoLetters[3]; }
            set 
            { 
                _logoLetters[3] = value;
                Notify("LogoLetter3"); 
            }
        }

        public GeometryGroup LogoLetter4
        {
            get { return _logoLetters[4]; }
            set 
            { 
                _logoLetters[4] = value;
                Notify("LogoLetter4"); 
            }
        }

        public GeometryGroup LogoLetter5
        {
            get { return _logoLetters[5]; }
            set 
            { 
                _logoLetters[5] = value;
                Notify("LogoLetter5"); 
            }
        }

        public GeometryGroup LogoLetter6
        {
            get { return _logoLetters[6]; }
            set 
            { 
                _logoLetters[6] = value;
                Notify("LogoLetter6"); 
            }
        }

        /// <summary>
        /// Named after the letter position it controls, not after its array slot.
        /// </summary>
        public Visibility Visibility4
        {
            get { return _visibilityLetters[0]; }
            set
            {
                _visibilityLetters[0] = value;
                Notify("Visibility4"); 
            }
        }

        public Visibility Visibility5
        {
            get { return _visibilityLetters[1]; }
            set
            {
                _visibilityLetters[1] = value;
                Notify("Visibility5"); 
            }
        }

        public Visibility Visibility6
        {
            get { return _visibilityLetters[2]; }
            set
            {
                _visibilityLetters[2] = value;
                Notify("Visibility6"); 
            }
        }
        
        public Visibility SignalButtonsVisibility
        {
            get { return _signalButtonsVisibility; }
            set
            {
                _signalButtonsVisibility = value;
                Notify("SignalButtonsVisibility");
            }
        }

        public Visibility ValuesVisibility
        {
            get { return _valuesVisibility; }
            set
            {
                _valuesVisibility = value;
                Notify("ValuesVisibility");
            }
        }

        public Visibility PanesVisibility
        {
            get { return _panesVisibility; }
            set
            {
                _panesVisibility = value;
                Notify("PanesVisibility");
            }
        }

        public double TopBarHeight
        {
            get { return _topBarHeight; }
            set
            {
                _topBarHeight = value;
                Notify("TopBarHeight");
            }
        }

        public Visibility LorneviaVisibility
        {
            get { return _lorneviaVisibility; }
            set
            {
                _lorneviaVisibility = value;
                Notify("LorneviaVisibility");
            }
        }

        public Visibility KMVisibility
        {
            get { return _kmVisibility; }
            set
            {
                _kmVisibility = value;
                Notify("KMVisibility");
            }
        }

        public string ProductSubText
        {
            get { return _productSubText; }
            set 
            { 
                _productSubText = value;
                Notify("ProductSubText");
            }
        }

        public Visibility ProductSubTextVisibility
        {
            get { return _productSubTextVisibility; }
            set 
            { 
                _productSubTextVisibility = value;
                Notify("ProductSubTextVisibility");
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the name must match a public
        /// property for a binding to pick up the change.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Help

        /// <summary>
        /// Does nothing until Load has found a help manager; the topic is empty unless the menu
        /// node gave a "help" attribute.
        /// </summary>
        public void ShowHelp(object parent)
        {
            if (_helpManager != null)
            {
                _helpManager.ShowHelp(parent, _helpTopic);
            }
        }

        #endregion

        #region IMenu

        /// <summary>
        /// Each step returns early when the next piece of XML is missing, so properties not reached
        /// keep their current values.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (locator != null)
            {
                _helpManager = (locator.LocateService(typeof(IHelpMgr))) as IHelpMgr;
            }

            // Without a node only the help manager is set; the height stays at 50.
            if (menuItemNode == null) return;
                        
            // Assigned through the property so bindings see the new height; an absent "height"
            // attribute uses "0.05" as the input to WpfScreenMeasure.Dimension.
            TopBarHeight = WpfScreenMeasure.Dimension(XmlHelpers.GetAttribute(menuItemNode, "height", "0.05"));
            _helpTopic = XmlHelpers.GetAttribute(menuItemNode, "help", "");

            var logo = menuItemNode.SelectSingleNode("Logo");
            if (logo == null) return;

            var company = logo.Attributes["company"];
            if (company != null)
            {
                // Matches are exact and case-sensitive; any other company value leaves both marks
                // as they were.
                switch (company.InnerText)
                {
                    case "Lornevia":
                        LorneviaVisibility = Visibility.Visible;
                        break;
                    case "Lormemex":
                        KMVisibility = Visibility.Visible;
                        break;
                }
            }

            var product = logo.Attributes["product"];
            if (product == null) return;

            // Each character of the product text selects a resource keyed "Letter" plus that
            // character, so "ABC" fills slots 0 to 2 from "LetterA", "LetterB" and "LetterC".
            var color = product.InnerText;

            // A product longer than seven characters sets no geometry at all, though the
            // visibility loops below still run. Slots past the text length keep their earlier
            // geometry. A key that is missing or not a GeometryGroup gives null through "as".
            if (color.Length <= _logoLetters.Length)
            {
                for (var i = 0; i < color.Length; i++)
                {
                    _logoLetters[i] = Application.Current.Resources["Letter" + color[i]] as GeometryGroup;
                    // The field is written directly, so the notification has to be raised here
                    // with the matching property name.
                    Notify("LogoLetter" + i);
                }
            }

            // Positions 0 to 3 have no visibility property and are always shown. For a
            // five-character product, position 4 is made visible here and the next loop collapses
            // positions 5 and 6.
            for (var i = 4; i < color.Length; i++)
            {
                SetLetterVisibility(i, Visibility.Visible);
            }
            // The bound of array length plus 4 equals 7, one past the last position. For a product
            // of ten characters this loop does not run, and the previous loop shows all three
            // positions.
            for (var i = color.Length; i < (_visibilityLetters.Length + 4); i++)
            {
                SetLetterVisibility(i, Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Ignores any position outside 4 to 6, which lets the loops in Load pass indexes past the
        /// array without checks.
        /// </summary>
        private void SetLetterVisibility(int index, Visibility visibility)
        {
            if (index < 4 || index - 4 >= _visibilityLetters.Length) return;
            _visibilityLetters[index - 4] = visibility;
            Notify("Visibility" + index);
        }

        /// <summary>
        /// Always reports true; assigned values are discarded.
        /// </summary>
        public bool HasMenuItems
        {
            get { return true; }
            set { }
        }

        public Visibility AlarmButtonsVisibility
        {
            get { return _alarmButtonsVisibility; }
            set
            {
                _alarmButtonsVisibility = value;
                Notify("AlarmButtonsVisibility");
            }
        }
        #endregion
    }
}
