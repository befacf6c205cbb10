/*
 * View model for one value shown in the menu's top line. The constructor reads the label prefix,
 * namespace, name and unit from an XML node and builds the parameter with itself as the user. It
 * then registers with the language and skin managers found by the locator and loads the value
 * brushes. Parameter changes set the value text, unit, visibility and colour. Language changes
 * retranslate the label, tooltip and unit, and skin changes reload the brushes and recolour by the
 * last input status. Each bindable property raises PropertyChanged through Notify.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement
{
    public class TopLineValueParameter : IParameterUser, INotifyPropertyChanged, IScreenOpacity, ILanguageUser, ISkinUser
    {
        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                // The text setters notify on every assignment, even when the value is unchanged.
                Notify("ToolTipText");
            }
        }
        string toolTipText = String.Empty;
        
        public string UnitText
        {
            get { return unitText; }
            set
            {
                unitText = value;
                Notify("UnitText");
            }
        }
        string unitText = String.Empty;

        public string ValueText
        {
            get { return valueText; }
            set
            {
                valueText = value;
                Notify("ValueText");
            }
        }
        string valueText = String.Empty;
        
        public string LabelText
        {
            get { return labelText; }
            set
            {
                labelText = value;
                Notify("LabelText");
            }
        }
        string labelText = String.Empty;

        /// <summary>
        /// Not notified; when non-empty, it replaces the translated prefix as LabelText on the next
        /// language change.
        /// </summary>
        public string LabelTranslated { get; set; }

        public Visibility ValueVisibility
        {
            get { return valueVisibility; }
            set
            {
                valueVisibility = value;
                Notify("ValueVisibility");
            }
        }
        Visibility valueVisibility;

        public double ScreenCurtainOpacity
        {
            get { return screenCurtainOpacity; }
            set
            {
                screenCurtainOpacity = value;
                Notify("ScreenCurtainOpacity");
            }
        }
        double screenCurtainOpacity;

        public Brush ValueColour
        {
            get { return _valueColour; }
            set
            {
                // Unlike the text properties, the colour notifies only when a different brush is
                // assigned.
                if (_valueColour != value)
                {
                    _valueColour = value;
                    Notify("ValueColour");
                }
            }
        }
        Brush _valueColour;

        private IDisplayButtonParameter parameter;
        private ILanguageManager languageManager;
        private string languageNamespace;
        private string untranslatedPrefix;
        private string untranslatedName;
        private string untranslatedUnit = "";
        private string unitType;

        private ScreenOpacity screenOpacity;

        /// <summary>
        /// Placeholders until the constructor calls SetValueBrushes, which replaces both with
        /// application resources; a missing resource leaves null.
        /// </summary>
        private Brush _validValueBrush = Brushes.White;
        private Brush _timeoutValueBrush = Brushes.Gray;

        #region Construction

        /// <summary>
        /// Initializes the value from the menu item and the value node
        /// </summary>
        /// <param name="menuItemNode"></param>
        /// <param name="valueNode"></param>
        /// <param name="locator"></param>
        public TopLineValueParameter(IMenuItemNode menuItemNode, XmlNode valueNode,
            IServiceLocator locator)
        {
            // Set once at construction; it picks which resource colours a failed value.
            TimeOutSignalled = menuItemNode != null && menuItemNode.TimeoutSignalled;

            XmlAttribute attrPrefix;
            
            if (menuItemNode != null)
            {
                LabelTranslated = menuItemNode.ForceTitleTranslate;
                menuItemNode.OnTitleChanged += menuItemNode_OnTitleChanged;
            }

            // valueNode must not be null. Each missing attribute leaves its field null, except the
            // unit, which stays empty.
            attrPrefix = valueNode.Attributes["prefix"];
            if (attrPrefix != null)
            {
                untranslatedPrefix = attrPrefix.InnerText;
            }
            XmlAttribute attrNameValue = valueNode.Attributes["namespace"];
            if (attrNameValue != null)
            {
                languageNamespace = attrNameValue.InnerText;
            }

            XmlAttribute attrName = valueNode.Attributes["name"];
            if (attrName != null)
            {
                untranslatedName = attrName.InnerText;
            }

            XmlAttribute attrUnit = valueNode.Attributes["unit"];
            if (attrUnit != null)
            {
                untranslatedUnit = attrUnit.InnerText;
            }

            // A missing Parameter child leaves unitType unset and passes null on to MakeParameter.
            XmlNode parameterNode = valueNode.SelectSingleNode("Parameter");
            if (parameterNode != null)
            {
                XmlAttribute attrUnitType = parameterNode.Attributes["unitType"];
                if (attrUnitType != null)
                {
                    unitType = attrUnitType.InnerText;
                }
            }
            parameter = ParameterHelperMethods.MakeParameter(this, parameterNode, locator);

            // The locator must not be null. Without a language manager, UpdateOkValue shows the
            // unit untranslated.
            languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (languageManager != null)
            {
                languageManager.Advice(this);
            }

            var skinManager = locator.LocateService(typeof(ISkinManager)) as ISkinManager;
            if (skinManager != null)
            {
                skinManager.Advice(this);
            }

            SetValueBrushes();

            screenOpacity = new ScreenOpacity(locator, this);
        }

        bool TimeOutSignalled { get; set; }

        void menuItemNode_OnTitleChanged(object sender, EventArgs e)
        {
            IMenuItemNode node = sender as IMenuItemNode;
            if (node != null)
            {
                // An empty or null title from the node leaves the previous LabelTranslated in
                // place.
                if (!String.IsNullOrEmpty(node.ForceTitleTranslate))
                {
                    LabelTranslated = node.ForceTitleTranslate;
                }
            }
        }

        #endregion

        #region IParameterUser

        private delegate void ParameterChanged(object sender, ButtonParameterEventArgs e);

        /// <summary>
        /// Null until the first OK, Failed or NotValidated change, so a skin change before that
        /// colours the value with the timeout brush.
        /// </summary>
        private Enum LastInputStatus { get; set; }

        public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            // A locked parameter hides the value, but its text and colour are still updated below.
            if (e.Locked)
            {
                ValueVisibility = Visibility.Collapsed;
            }
            else
            {
                ValueVisibility = Visibility.Visible;
            }
            // OK and NotValidated show the valid brush and Failed shows the timeout brush. Any
            // other status changes neither the text, the colour nor LastInputStatus.
            switch (e.InputStatus)
            {
                case InputStatus.OK:
                    UpdateOkValue(e);
                    ValueColour = _validValueBrush;
                    LastInputStatus = e.InputStatus;
                    break;
                case InputStatus.Failed:
                    UpdateOkValue(e);
                    ValueColour = _timeoutValueBrush;
                    LastInputStatus = e.InputStatus;
                    break;
                case InputStatus.NotValidated:
                    UpdateOkValue(e);
                    ValueColour = _validValueBrush;
                    LastInputStatus = e.InputStatus;
                    break;
                default:
                    break;
            }
        }

        private void UpdateOkValue(ButtonParameterEventArgs e)
        {
            ValueText = e.Value;
            // A new unit replaces the current one only when it is non-empty, unless the current
            // one is empty. With unit 'mm' from the XML, an event unit of '' keeps 'mm' and an
            // event unit of 's' switches to 's'.
            if (String.IsNullOrEmpty(untranslatedUnit))
            {
                untranslatedUnit = e.Unit;
            }
            else if (!String.IsNullOrEmpty(e.Unit))
            {
                untranslatedUnit = e.Unit;
            }
            UnitText = languageManager != null ? languageManager.GetString(languageNamespace, untranslatedUnit) : untranslatedUnit;
        }

        #endregion

        #region ILanguageUser Members
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // The label is the prefix translated in the namespace, unless LabelTranslated
            // overrides it.
            if (String.IsNullOrEmpty(LabelTranslated))
            {
                LabelText = languageManager.GetString(languageNamespace, untranslatedPrefix);
            }
            else
            {
                LabelText = LabelTranslated;
            }
            // Tooltips live in a sibling namespace, so 'Menu' becomes 'Menu.Tooltip'; a null
            // namespace gives '.Tooltip'.
            ToolTipText = languageManager.GetString(languageNamespace + ".Tooltip", untranslatedName);
            UnitText = languageManager.GetString(languageNamespace, untranslatedUnit);
        }

        #endregion ILanguageUser Members

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

        #region ISkinUser Members

        /// <summary>
        /// Brushes are loaded by SetValueBrushes, called from the constructor and OnSkinChanged,
        /// not here.
        /// </summary>
        public void InitializeSkin(ISkinManager skinManager)
        {
            
        }

        private void SetValueBrushes()
        {
            if (TimeOutSignalled)
            {
                // Brushes are looked up by key in the application resources, so
                // Application.Current must exist.
                _timeoutValueBrush = Application.Current.Resources["LevelOneValueSignalledColor"] as Brush;
            }
            else
            {
                _timeoutValueBrush = Application.Current.Resources["LevelOneValueDisabledColor"] as Brush;
            }
            _validValueBrush = Application.Current.Resources["LevelOneValueColor"] as Brush;
        }

        public void OnSkinChanged(object sender, EventArgs e)
        {
            SetValueBrushes();

            // LastInputStatus is boxed as Enum, so Equals compares both the value and the enum
            // type; a null status matches neither.
            if (InputStatus.OK.Equals(LastInputStatus) || InputStatus.NotValidated.Equals(LastInputStatus))
            {
                ValueColour = _validValueBrush;
            }
            else
            {
                ValueColour = _timeoutValueBrush;
            }
        }

        #endregion
    }
}
