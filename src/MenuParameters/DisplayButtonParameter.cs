using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.SounderOperation;
using Math = System.Math;

namespace Lornevia.MenuManagement.MenuParameters
{
	/// <summary>
	/// Base class for a parameter that is shown on a menu button.
	/// </summary>
	public abstract class DisplayButtonParameter : IDisplayButtonParameter, ILanguageUser, IButtonParameterDebug
	{
		/// <summary>
		/// For telling our parent that we want to update one of our parameters
		/// </summary>
		/// <param name="sender">Our parent</param>
		/// <param name="e">Arguments from us</param>
		private delegate void ParameterChanged(object sender, ButtonParameterEventArgs e);

		/// <summary>
		/// For telling our parent that we want to update one of our parameters
		/// </summary>
		/// <param name="sender">Our parent</param>
		/// <param name="e">Arguments from us</param>
		private delegate void ParameterValidationChanged(object sender, ParameterValidationEventArgs e);

		private event ParameterChanged OnParameterChanged;

		private event ParameterValidationChanged OnParameterValidationChanged;

		private bool _enabled = true;
		private bool _locked;
		private bool _visible = true;
		private bool _blink;
		private string _titleTail = "";
		private InputStatus _inputStatus = InputStatus.UpdateFromServer;

		private string _parameterName;
		private string _parameterStringValue = "";
		private string _serverPrefix = "Local";
		private int _selectedIndex;
		private IEditField _editField;
		private bool _applyToAll;

		private readonly Hashtable _listValueMap = new Hashtable(5);

		private string _languageNamespace;
		private string _parameterList;
		private string _falseTrueText;
		private bool _isDefaultValue;

		/// <summary>
		/// Value of parameter 
		/// </summary>
		protected object ParameterValue;
		protected string displayValueWithoutUnit = "";
		protected string UntranslatedValue = "";
		protected string CommandText;
		protected IParameterProxy parameter;
		protected object MinimumValue;
		protected object MaximumValue;
		protected object DefaultValue;
		protected object StepValue;
		protected double MultiplyFactor = 1;
		protected double AccelerateSmallFactor = 1;
		protected double AccelerateLargeFactor = 1;

		protected string[] PressedValues;
		protected IParameterList List;

		/// <summary>
		/// The parent 
		/// </summary>
		protected IButtonParameter Parent;

		/// <summary>
		/// Our unit for the value
		/// </summary>
		protected IEngineeringUnit Unit;
		protected bool UnitIsRange;
		protected ILanguageManager LanguageManager;
		protected string OutputFormat;
		protected PlusMinusState PlusMinusState;
		protected bool FreeRunning;
		protected bool CanHaveFreeRunning;
		protected bool IsClicked;
		private bool _changeSign;
		protected IServiceLocator Locator;
		private bool _notifyChangesFlag;
		private ParameterBase _parameterBase;

		private SubscriptionDataChanged _unitChangeSubscription;

		/// <summary>
		/// Construct a DisplayButtonParameter, one that can be shown in a menu activator, which can fetch from.
		/// and update a property in the Numerical Object Model
		/// </summary>
		/// <param name="parent">A reference to the GUI handler which creates and keeps this object and which is our parent</param>
		/// <param name="parameter">The parameter object in the Numerical Object Model</param>
		/// <param name="parameterNode">The XML description of the parameter</param>
		/// <param name="locator">A IServiceLocator-object, to locate services, as GlobalDisplay</param>
		protected DisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, System.Xml.XmlNode parameterNode, IServiceLocator locator)
		{
			Locator = locator;
			// Locator must be assigned first, because this check reads the field.
			CheckInputParameters(parent, parameter, parameterNode);

			this.parameter = parameter;
			Parent = parent;
			LanguageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
			if (LanguageManager != null)
			{
				LanguageManager.Advice(this);
			}
			DecodeXmlSettings(parameterNode);

			if (parameter != null)
			{
				// The parameter is never null at this point, because CheckInputParameters has
				// already thrown for null.
				parameter.ValueChangeEvent += ParameterValueChangeEvent;
				parameter.AttributeChangeEvent += ParameterAttributeChangeEvent;
			}
		}

		/// <summary>
		/// Check the value against its limits and update the plus/minus state
		/// </summary>
		protected abstract void CheckMinMax();

		/// <summary>
		/// Convert the parameter value to text
		/// </summary>
		/// <param name="parameterValue">The value</param>
		/// <returns>The value as text</returns>
		protected abstract string GetParameterText(object parameterValue);

		/// <summary>
		/// Multiply the parameter value with the multiply factor
		/// </summary>
		/// <param name="parameterValue">The value</param>
		/// <returns>The multiplied value</returns>
		protected abstract object MultiplyWithFactor(object parameterValue);

		/// <summary>
		/// The type of the parameter
		/// </summary>
		public abstract string ParameterType { get; }

		/// <summary>
		/// If applyAll is true, start applying the value to all other instances of this parameter
		/// </summary>
		private void Apply()
		{
			try
			{
				// The parent is asked to apply to all only for a clicked, non-free-running change,
				// and only when the server parameter has no ApplyToAll attribute of its own.
				if (_applyToAll && 
					(!FreeRunning) &&
					IsClicked &&
					!HasApplyToAllAttribute())
				{
					// Cleared first, as the writes echo back here while applying.
					IsClicked = false;
					Parent.ApplyToAll();
				}

				// IsClicked is cleared on every call, so each click can trigger at most one apply.
				IsClicked = false;
			}
			catch (NullReferenceException e)
			{
				MsgLog.LogExMessage("The Parent ButtonParameter is null", e, MessageType.Error, true);
			}
		}

		/// <summary>
		/// Encode the apply to all button state pressed in the the ParameterBase having and ApplyToAll attribute
		/// </summary>
		private void SetApplyToAllAttribute()
		{
			if (_parameterBase != null)
			{
				object attributeValue;
				int status;
				string reason;
				// The attribute is only written when reading it succeeded (status 0), so
				// parameters without an ApplyToAll attribute are never given one.
				_parameterBase.GetAttribute_r("ApplyToAll", out attributeValue, out status, out reason);
				if (status == 0)
				{
					_parameterBase.SetAttribute_r("ApplyToAll", _applyToAll ? 1 : 0, out status, out reason);
				}
			}
		}

		/// <summary>
		/// Decode the apply) to all attribute in the the ParameterBase having and ApplyToAll attribute
		/// </summary>
		private void GetApplyToAllAttribute()
		{
			if (_parameterBase != null)
			{
				object attributeValue;
				int status;
				string reason;
				_parameterBase.GetAttribute_r("ApplyToAll", out attributeValue, out status, out reason);
				if (status == 0)
				{
					// The attribute value is taken as a boxed int, and only 1 means true.
					ApplyToAll = (int) attributeValue == 1;
					NotifyChanges();
				}
			}
		}

		/// <summary>
		/// Check if we have a valid ApplyToAll attrubute
		/// </summary>
		/// <returns>true if the attribute is set to true</returns>
		private bool HasApplyToAllAttribute()
		{
			if (_parameterBase != null)
			{
				object attributeValue;
				int status;
				string reason;
				_parameterBase.GetAttribute_r("ApplyToAll", out attributeValue, out status, out reason);
				if (status == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Decode attributes concerning the parameter
		/// </summary>
		/// <param name="name">The name of the attribute</param>
		/// <param name="attributeValue">The value of the attribute, also of unknown type</param>
		internal void DecodeAttribute(string name, object attributeValue)
		{
			if (attributeValue == null)
				return;

			try
			{
				switch (name)
				{
					case "ValueList":
						_parameterList = attributeValue.ToString();
						ParameterHelperMethods.FillMapList(_parameterList, _listValueMap);
						// Fix to automatically enable a parameter with only 2 values to be displayed as Yes/No
						if (_listValueMap.Count == 2)
						{
							FalseTrueText = "";
							foreach (object key in _listValueMap.Keys)
							{
								if (FalseTrueText.Length > 0)
									FalseTrueText += ";";
								FalseTrueText += (key + "|" + _listValueMap[key]);
							}
						}
						break;
					case "Minimum":
						MinimumValue = attributeValue;
						// Listeners receive the new limits as soon as either bound arrives.
						NotifyValdationChanges();
						break;
					case "Maximum":
						MaximumValue = attributeValue;
						NotifyValdationChanges();
						break;
					case "Step":
						StepValue = attributeValue;
						break;
					case "Locked":
						NotifyIfAttributeChanged(attributeValue, ref _locked);
						break;
					case "Visible":
						NotifyIfAttributeChanged(attributeValue, ref _visible);
						break;
					case "TitleTail":
						if (attributeValue.ToString() != _titleTail)
						{
							_titleTail = attributeValue.ToString();
							NotifyChanges();
						}
						break;
					case "Enabled":
						NotifyIfAttributeChanged(attributeValue, ref _enabled);
						break;
					case "InputStatus":
						NotifyIfAttributeChanged(attributeValue, ref _inputStatus);
						break;
					case "Namespace":
						_languageNamespace = attributeValue.ToString();
						// A list that already exists is moved to the new translation namespace at
						// once.
						if (List != null)
							List.Namespace = _languageNamespace;
						break;
					case "Default":
						DefaultValue = attributeValue;
						break;
					case "UnitType":
						// A change of unit type only sets the flag. The owning event handler sends
						// the notification once the value has been rebuilt.
						CreateEngineeringUnit(attributeValue.ToString());
						_notifyChangesFlag = true;
						break;
					case "UnitIsRange":
						// Only the exact string "1" turns range mode on.
						UnitIsRange = "1" == attributeValue.ToString();
						if (Unit != null)
							Unit.IsRange = UnitIsRange;
						_notifyChangesFlag = true;
						break;
					case "Blink":
						NotifyIfAttributeChanged(attributeValue, ref _blink);
						break;
					case "ApplyToAll":
						bool newApplyToAll = (int) attributeValue == 1;
						if (newApplyToAll != ApplyToAll)
						{
							ApplyToAll = newApplyToAll;
							_notifyChangesFlag = true;
						}
						break;
				}
			}
			catch (Exception e)
			{
				MsgLog.LogExMessage("Failed in decoding parameter attributes", e, MessageType.Fatal, true);
			}
		}

		/// <summary>
		/// Check a boolean attribute and and notify if it has changed
		/// </summary>
		/// <param name="attributeValue">Original value</param>
		/// <param name="attribute">The boolean reference</param>
		private void NotifyIfAttributeChanged(object attributeValue, ref bool attribute)
		{
			bool old = attribute;
			// Int32 values and any other types are cast to int, and a non-zero value means true.
			// For strings, anything except "0" counts as true, so an empty string is true.
			switch (attributeValue.GetType().ToString())
			{
				case "System.Int32":
					attribute = (int) attributeValue != 0;
					break;
				case "System.String":
					var value = (string) attributeValue;
					attribute = (value != "0");
					break;
				default:
					attribute = (int) attributeValue != 0;
					break;
			}

			if (old != attribute)
			{
				NotifyChanges();
			}
		}

		/// <summary>
		/// Check a input status attribute and and notify if it has changed
		/// </summary>
		/// <param name="attributeValue">Original value</param>
		/// <param name="attribute">The input status reference</param>
		private void NotifyIfAttributeChanged(object attributeValue, ref InputStatus attribute)
		{
			InputStatus old = attribute;
			// Only Int32 values are taken. Any other type leaves the status unchanged.
			if (attributeValue.GetType().ToString() == "System.Int32")
				attribute = (InputStatus)attributeValue;
			if (old != attribute) 
			{
				NotifyChanges();
			}
		}

		/// <summary>
		/// Should we update the IsDefaultValue?
		/// </summary>
		/// <returns>true if we should update value</returns>
		private bool UpdateDefaultChange()
		{
			if ((DefaultValue != null) && (ParameterValue != null))
			{
				// The comparison is textual, so 5 and 5.0 count as different values.
				bool isDefaultValue = DefaultValue.ToString() == ParameterValue.ToString();
				if (isDefaultValue != _isDefaultValue)
				{
					_isDefaultValue = isDefaultValue;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Map value with text mapping specified in XML
		/// </summary>
		/// <param name="sourceText">translated text of actual value</param>
		/// <param name="falseTrueText">mapping groups separated by ';', each holding value and text separated by '|'</param>
		/// <returns>string after replacement</returns>
		private string MapFalseTrueText(string sourceText, string falseTrueText)
		{
			string[] falseTrueGroups = falseTrueText.Split(';');
			// The first group whose value part equals UntranslatedValue wins, and groups that do
			// not split into exactly two parts are skipped. For example, "0|Off;1|On" with
			// UntranslatedValue "1" gives "On". The lookup uses UntranslatedValue, not sourceText.
			foreach (string[] falseTrueValue in
							falseTrueGroups.Select(falseTrueGroup => falseTrueGroup.Split('|')).Where(
								falseTrueValue => 2 == falseTrueValue.Length).Where(falseTrueValue => falseTrueValue[0] == UntranslatedValue))
				return falseTrueValue[1];

			return sourceText;
		}

		/// <summary>
		/// Update list if we have one
		/// </summary>
		private void UpdateList()
		{
			if (List != null)
				List.UpdateList(_falseTrueText ?? _parameterList, DefaultValue == null ? "" : DefaultValue.ToString());
		}

		/// <summary>
		/// Set attribute
		/// </summary>
		/// <param name="text">to be modified</param>
		/// <param name="node">XML</param>
		/// <param name="attributeName">name of attribute</param>
		/// <returns>true if attribute was found</returns>
		private static bool SetAttributeText(ref string text, System.Xml.XmlNode node, string attributeName)
		{
			if (node.Attributes != null)
			{
				System.Xml.XmlAttribute attribute = node.Attributes[attributeName];
				if (attribute != null)
				{
					text = attribute.InnerText;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check filling requirements in a DisplayButton parameter (XML)
		/// </summary>
		/// <param name="parent">parent which called us</param>
		/// <param name="parameter">parameter</param>
		/// <param name="parameterNode">XML node which we should be able to decode</param>
		private void CheckInputParameters(IButtonParameter parent, IParameterProxy parameter, System.Xml.XmlNode parameterNode)
		{
			if (parent == null)
				throw new ArgumentNullException("parent", "DisplayButtonParameter constructor must have a parent object");

			if (parameter == null)
				throw new ArgumentNullException("parameter", "DisplayButtonParameter constructor must have a parameter object");

			if (parameterNode == null)
				throw new ArgumentNullException("parameterNode", "DisplayButtonParameter constructor must have a parameterNode description");

			// Locator is checked through the field, which is why the constructor assigns it before
			// calling this method.
			if (Locator == null)
				throw new ArgumentNullException("locator", "DisplayButtonParameter constructor must have a locator object");
		}

		/// <summary>
		/// Decode XML Settings
		/// </summary>
		/// <param name="parameterNode">Overlying parameter</param>
		private void DecodeXmlSettings(System.Xml.XmlNode parameterNode)
		{
			string text = "";

			SetAttributeText(ref _parameterName, parameterNode, "name");
			SetAttributeText(ref CommandText, parameterNode, "command");
			if (SetAttributeText(ref text, parameterNode, "changeSign"))
			{
				_changeSign = text == "true";
			}

			System.Xml.XmlNode accelerateNode = parameterNode.SelectSingleNode("Accelerate");
			if (accelerateNode != null)
			{
				if (SetAttributeText(ref text, accelerateNode, "type"))
				{
					switch (text)
					{
						case "FreeRun":
							CanHaveFreeRunning = true;
							break;
						default:
							CanHaveFreeRunning = false;
							break;
					}
				}
				else
				{
					CanHaveFreeRunning = false;
				}

				if (SetAttributeText(ref text, accelerateNode, "stepFactor"))
				{
					string[] factors = text.Split(';');
					if (factors.Length == 2)
					{
						// A stepFactor of "2;10" gives a small step multiplier of 2 and a large
						// one of 10. The numbers use the invariant culture with a decimal point.
						// Any other number of parts leaves both factors at 1.
						AccelerateSmallFactor = Convert.ToDouble(factors[0], NumberFormatInfo.InvariantInfo);
						AccelerateLargeFactor = Convert.ToDouble(factors[1], NumberFormatInfo.InvariantInfo);
					}
				}
			}

			if (SetAttributeText(ref text, parameterNode, "multiplyFactor"))
			{
				MultiplyFactor = Convert.ToDouble(text, NumberFormatInfo.InvariantInfo);
			}

			// The format must be read before unitType, because CreateEngineeringUnit passes
			// OutputFormat to the unit it creates.
			SetAttributeText(ref OutputFormat, parameterNode, "format");

			if (SetAttributeText(ref text, parameterNode, "unitType"))
			{
				CreateEngineeringUnit(text);
			}

			if (SetAttributeText(ref text, parameterNode, "list"))
			{
				List = new ParameterList(LanguageManager) { Parameter = this };
				List.OnListIndexChanged += ListOnListIndexChanged;
			}

			SetAttributeText(ref _falseTrueText, parameterNode, "falseTrueText");
			FalseTrueText = _falseTrueText;

			if (SetAttributeText(ref text, parameterNode, "pressedValue"))
			{
				PressedValues = text.Split(';');
			}
		}

		/// <summary>
		/// Announce unit
		/// </summary>
		/// <param name="unitType">What is the unit</param>
		private void CreateEngineeringUnit(string unitType)
		{
			string oldUnitType = "";

			if (Unit != null)
			{
				oldUnitType = Unit.UnitType;
			}

			// When the unit type is unchanged, the existing unit and its subscription are kept.
			if (oldUnitType != unitType)
			{
				// The old subscription is closed before the unit is replaced, so the handler is
				// attached to only one unit at a time.
				CloseUnitSubscription();
				Unit = OutputFormat != null ? new EngineeringUnit(unitType, Locator, OutputFormat) : new EngineeringUnit(unitType, Locator);
				Unit.IsRange = UnitIsRange;
				_unitChangeSubscription = OnUnitChange;
				Unit.Subscribe(_unitChangeSubscription);
			}
		}

		/// <summary>
		/// List index changed
		/// </summary>
		/// <param name="sender">Typically a parameter list</param>
		/// <param name="e">Containing info telling which index that was changed</param>
		private void ListOnListIndexChanged(object sender, ListIndexEventArgs e)
		{
			_selectedIndex = e.ListIndex;
			NotifyUsers(null);
		}

		/// <summary>
		/// Notify all that we have changed
		/// </summary>
		protected void NotifyChanges()
		{
			if (OnParameterChanged != null)
			{
				OnParameterChanged(this, new ButtonParameterEventArgs(_visible,
																		_enabled,
																		_locked,
																		_blink,
																		_inputStatus,
																		displayValueWithoutUnit,
																		Unit == null ? "" : Unit.DisplayUnit(Unit.Unit),
																		_selectedIndex,
																		PlusMinusState,
                                                                        _isDefaultValue,
                                                                        _changeSign,
                                                                        ApplyToAll,
                                                                        _titleTail));
			}
		}

		protected void NotifyValdationChanges()
		{
			if (OnParameterValidationChanged != null)
			{
				OnParameterValidationChanged(this, new ParameterValidationEventArgs(MinimumValue, MaximumValue));
			}
		}

		/// <summary>
		/// Get translated string or return original string
		/// </summary>
		/// <param name="text">the text we should translate</param>
		/// <returns>the string</returns>
		protected string GetString(string text)
		{
			if (LanguageManager != null)
				return LanguageManager.GetString(_languageNamespace, text);

			return text;
		}

		/// <summary>
		/// Check if we have min/max value of a parameter list
		/// </summary>
		/// <param name="isBool">if the list is bool</param>
		/// <returns>true if we have a list otherwise false</returns>
		protected bool CheckListMinMax(bool isBool)
		{
			bool listIsValid = false;

			if (List != null)
			{
				if (List.SelectedIndex == 0)
				{
					PlusMinusState = isBool ? PlusMinusState.MinValueIsBool : PlusMinusState.MinValue;
					listIsValid = true;
				}
				else if (List.SelectedIndex == (List.Count - 1))
				{
					PlusMinusState = isBool ? PlusMinusState.MaxValueIsBool : PlusMinusState.MaxValue;
					listIsValid = true;
				}
				else
				{
					PlusMinusState = PlusMinusState.Normal;
					listIsValid = true;
				}
			}
			return listIsValid;
		}

		/// <summary>
		/// Scale the step by the acceleration and decide whether we are free running
		/// </summary>
		/// <param name="accelerate">The acceleration</param>
		/// <param name="step">The step to scale</param>
		protected void SetAccelerate(Accelerate accelerate, ref double step)
		{
			// Only Small, Medium and Large steps can start free running, and only when the
			// Accelerate node has type FreeRun. Start sets the step to 0, and Medium leaves the
			// step unscaled.
			bool changeFreeRunning = true;

			switch (accelerate)
			{
				case Accelerate.Small:
					step *= AccelerateSmallFactor;
					break;
				case Accelerate.Large:
					step *= AccelerateLargeFactor;
					break;
				case Accelerate.Start:
					step = 0;
					changeFreeRunning = false;
					break;
				case Accelerate.Stop:
					changeFreeRunning = false;
					break;
				case Accelerate.Medium:
					break;
				default:
					changeFreeRunning = false;
					break;
			}

			FreeRunning = (!CanHaveFreeRunning) ? false : changeFreeRunning;
		}

		protected double GetStep()
		{
			// The step is written in display units. Taking the difference of two conversions
			// removes any unit offset. For example, if InternalValue(x) = x + 273.15, a step of 1
			// converts to 1, not 274.15.
			var step = Convert.ToDouble(StepValue, NumberFormatInfo.InvariantInfo);
			if (Unit != null)
				return Unit.InternalValue(step) - Unit.InternalValue(0);

			return step;	
		}

		/// <summary>
		/// Parameter value has changed
		/// </summary>
		/// <param name="sender">Typically a ParameterProxy</param>
		/// <param name="args">The arguments containing the value in a string, as well as all attributes</param>
		private void ParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
		{
			if (args.parameterValue == null)
				return;

			// While free running, the button is stepping the value itself, so only updates made by
			// another process are taken; any other change type is ignored until Flush clears
			// FreeRunning.
			if (FreeRunning &&
			    (args.changeType != ParameterProxy.ChangeType.UpdateFromOtherProcess))
				return;

			// Reset before the attributes are decoded, so that only attribute changes carried by
			// this event can force the NotifyChanges at the end.
			_notifyChangesFlag = false;

			try
			{
				string oldString = _parameterStringValue;
				// The parameter base is taken from the first event that carries one. The
				// ApplyToAll state is read from it once, at that point.
				if (_parameterBase == null)
				{
					_parameterBase = args.parameterObject as ParameterBase;
					if (_parameterBase != null)
						GetApplyToAllAttribute();
				}

				ParameterValue = args.parameterValue;
				// A two-entry pressedValue list puts the button into a pressed or released state.
				// A value equal to the first entry gives MinValueIsBool and one equal to the
				// second gives MaxValueIsBool. Any other value leaves PlusMinusState as it was.
				if (PressedValues != null && PressedValues.Length == 2)
				{
					if (ParameterValue.ToString() == PressedValues[0])
					{
						PlusMinusState = PlusMinusState.MinValueIsBool;
					}
					else
						if (ParameterValue.ToString() == PressedValues[1])
						{
							PlusMinusState = PlusMinusState.MaxValueIsBool;
						}
				}

				foreach (var attribute in args.Attributes)
				{
					DecodeAttribute(attribute.Name, attribute.Value);
				}
				// Default is compared with the raw server value before MultiplyWithFactor, so the
				// default attribute must be given in server units, not scaled units.
				UpdateDefaultChange();
				// From here the order matters. The value is scaled, turned into text, mapped
				// through the value list, mapped through falseTrueText and only then translated.
				// Each step works on the output of the one before.
				ParameterValue = MultiplyWithFactor(ParameterValue);
				UntranslatedValue = GetParameterText(ParameterValue);

				if (_listValueMap.ContainsKey(UntranslatedValue))
					UntranslatedValue = _listValueMap[UntranslatedValue] as string;

				if (_falseTrueText != null)
					UntranslatedValue = MapFalseTrueText(UntranslatedValue, _falseTrueText);

				// The list is refreshed before the string is built, so that a list or default just
				// changed by DecodeAttribute is already in place.
				UpdateList();
				_parameterStringValue = _languageNamespace != null ? GetString(UntranslatedValue) : UntranslatedValue;
				MakeDisplayValue();

				if (_editField != null)
					_editField.Text = displayValueWithoutUnit;

				if (List != null)
					List.SelectListParameter(ParameterValue.ToString());

				// When a list exists, NotifyUsers is not called here. It is only reached through
				// ListOnListIndexChanged.
				if (List == null)
					NotifyUsers(oldString);

				// This covers attribute changes such as unit, unit range or ApplyToAll, even when
				// the displayed string stayed the same.
				if (_notifyChangesFlag)
					NotifyChanges();
			}
			catch (Exception e)
			{
				MsgLog.LogDebugMessage(e.ToString());
			}
		}

		private void MakeDisplayValue()
		{
			if (Unit != null)
			{
				displayValueWithoutUnit = Unit.DisplayValueWithoutUnit(ParameterValue);
				// With a unit, the string holds the number followed by a space and the unit
				// symbol.
				_parameterStringValue = displayValueWithoutUnit + " " + Unit.DisplayUnit(Unit.Unit);
			}
			else
			{
				if (OutputFormat != null && ParameterValue != null)
				{
					// A format without a unit expects the value to be a boxed double.
					displayValueWithoutUnit = ((double) ParameterValue).ToString(OutputFormat, NumberFormatInfo.InvariantInfo);
				}
				else
					displayValueWithoutUnit = _parameterStringValue;

				_parameterStringValue = displayValueWithoutUnit;
			}
		}

		/// <summary>
		/// Update  some of our listeners if something is wrong
		/// </summary>
		/// <param name="oldString">old string value of our parameter</param>
		private void NotifyUsers(string oldString)
		{
			CheckMinMax();

			// The list path passes null, so any non-null string value leads to a notification.
			if (oldString != _parameterStringValue)
				NotifyChanges();

			Apply();
		}

		/// <summary>
		/// Check if parameter atributes have changed
		/// </summary>
		/// <param name="sender">parameter</param>
		/// <param name="args">attibribute</param>
		private void ParameterAttributeChangeEvent(object sender, ParameterProxy.AttributeChangeEventArgs args)
		{
			DecodeAttribute(args.attributeName, args.attributeValue);
			MakeDisplayValue();
			UpdateList();
			if (UpdateDefaultChange() || _notifyChangesFlag)
				NotifyChanges();
		}

		public IParameterProxy Parameter
		{
			get { return parameter; }
		}

		public int ListIndex { get; set; }

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					// A disabled button clears its value text.
					if (!_enabled)
						_parameterStringValue = displayValueWithoutUnit = "";

					NotifyChanges();
				}
			}
		}

		/// <summary>
		/// Value showned in parameter view
		/// </summary>
		public virtual string Value
		{
			get
			{
				return ParameterValue != null ? ParameterValue.ToString() : "";
			}

			// Setting the value here only marks the change as user-made. Subclasses do the actual
			// write.
			set { IsClicked = true; }
		}

		public string Name
		{
			get { return _parameterName; }
		}

		/// <summary>
		/// Display value without unit, showned in parameter view where display value is on button
		/// </summary>
		public string DisplayValueWithoutUnit
		{
			get { return displayValueWithoutUnit; }
			set
			{
				displayValueWithoutUnit = value;
				// The text entered in display units is converted to an internal value before it is
				// passed on as Value.
				Value = Unit != null ? Unit.InternalValue(Convert.ToDouble(value, NumberFormatInfo.InvariantInfo)).ToString(NumberFormatInfo.InvariantInfo) : value;
			}
		}

		public IEditField EditField
		{
			set { _editField = value; }
		}

		public IParameterList ParameterList
		{
			get { return List; }
		}

		public int SelectIndex
		{
			get { return _selectedIndex; }
			set
			{
				// An index outside the list is ignored.
				if (List != null && value >= 0 && value < List.Count)
				{
					List.SelectedIndex = value;
				}
			}
		}

		public string ServerPrefix
		{
			set { _serverPrefix = value; }
		}

		public bool ApplyToAll
		{
			get { return _applyToAll; }

			set
			{
				// The server attribute is updated before Apply, so HasApplyToAllAttribute sees the
				// current state.
				_applyToAll = value;
				SetApplyToAllAttribute();
				Apply();
			}
		}

		public bool ChangeSign
		{
			get
			{
				return _changeSign;
			}
		}

		public virtual void Increment(Accelerate accelerate)
		{
			IsClicked = true;
		}

		public virtual void Decrement(Accelerate accelerate)
		{
			IsClicked = true;
		}

		public virtual void Flush()
		{
			FreeRunning = false;
			IsClicked = true;
			Apply();
		}

		public void ChangeSubscription(string path)
		{
			// Unsubscribing only happens for a valid, already initialised proxy. The unit
			// subscription is closed as well, and Unit stays null until a UnitType attribute
			// creates a new one.
			if (parameter.Path != null)
			{
				if (parameter.IsValid())
				{
					CloseUnitSubscription();
					parameter.Unsubscribe();
				}
			}

			parameter.Initialize(path);
			parameter.Subscribe();
		}

		/// <summary>
		/// Close unit subscription.
		/// </summary>
		private void CloseUnitSubscription()
		{
			if (Unit != null)
			{
				Unit.CloseSubscription(_unitChangeSubscription);
				Unit = null;
			}
		}

		/// <summary>
		/// Set a value, probably from MenuTreeBuilder.xml
		/// </summary>
		/// <param name="path">path/attribute name</param>
		/// <remarks>Set a value which isn't the paramter base of the actual parameter proxy, most typical</remarks>
		public void SetValue(string path)
		{
			if (path == null)
				return;

			if (path.Length == 0)
				return;

			// A new proxy is made for every call. It uses the server prefix, which is "Local"
			// unless it has been set.
			var proxy = new ParameterProxy(path) {DataSource = _serverPrefix, Server = parameter.Server};
			if (ParameterValue != null)
			{
				proxy.Set(ParameterValue);
			}
			else
			{
				MsgLog.LogDebugMessage("DisplayButtonParameter: parameterValue was null in SetValue: path='" + path + "'");
			}
		}

		public void Advice(IParameterUser parameterUser)
		{
			// The current state is sent straight away, so a new listener does not have to wait for
			// the next change.
			OnParameterChanged += parameterUser.OnParameterChanged;
			NotifyChanges();
		}

		public void Advice(IParameterValidationUser parameterValidationUser)
		{
			// The current limits are sent straight away to the new validation listener.
			OnParameterValidationChanged += parameterValidationUser.OnParameterValidationChanged;
			NotifyValdationChanges();
		}

		public virtual void DoCommand()
		{
		}

		public void Initialize()
		{
			if (parameter != null)
			{
				parameter.Initialize(_parameterName);
			}
		}

		public void OnLanguageChanged(object sender, EventArgs e)
		{
			string oldString = _parameterStringValue;
			_parameterStringValue = GetString(UntranslatedValue);
			MakeDisplayValue();

			// Listeners are notified only when the translation changes the text.
			if (oldString != _parameterStringValue)
				NotifyChanges();
		}

		public string ParameterName
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? "" : parameterDebug.ParameterName;
			}
		}

		public string ParameterPath
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? "" : parameterDebug.ParameterPath;
			}
		}

		public string ActiveParameterName
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? "" : parameterDebug.ActiveParameterName;
			}
		}

		public string ActiveRootPath
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? "" : parameterDebug.ActiveRootPath;
			}
		}

		public ArrayList ApplyToAllPaths
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? null : parameterDebug.ApplyToAllPaths;
			}
		}

		public string[] ActiveList
		{
			get
			{
				var parameterDebug = Parent as IButtonParameterDebug;
				return parameterDebug == null ? null : parameterDebug.ActiveList;
			}
		}

		/// <summary>
		/// Check if the unit is changed
		/// </summary>
		/// <param name="sender">null because unit</param>
		/// <param name="eventArgs">null because UnitChange</param>
		public void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
		{
			switch (eventArgs.Name)
			{
				case "UnitChange":
					{
						// This handler is only subscribed through Unit, so Unit is set whenever it
						// runs.
						displayValueWithoutUnit = Unit.DisplayValueWithoutUnit(ParameterValue);
						NotifyChanges();
					}
					break;
			}
		}

		public string FalseTrueText { get; set; }
	}
}
