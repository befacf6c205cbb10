/*
 * Builds the top bar's value area from XML menu items and from items that other code registers or
 * removes. Each "Value" or "TwoValue" element becomes a ValueArea or TwoValueArea fed by
 * TopLineValueParameter objects, and the control's Tag keeps the menu item node it came from. A
 * ValuesList tracks each named item's visibility. It is persisted as a string through LoadState_r
 * and SaveState_r, and on its change event the visibility of every panel child is reapplied and
 * written back to that child's menu item node. Parameter provider calls are forwarded to one
 * ParameterProvider, which ValuesList also uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.Object;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.PersistState;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.DelegatingParameter;

namespace Lornevia.MenuManagement.TopBar
{
    public partial class Values : UserControl, IMenu, IObjectInfo, IParameterProviderDN, IPersistStateDN, IRegisterMenuItem
    {
        /// <summary>
        /// Recomputed from the panel's child count after each add or remove, so a value assigned
        /// through the setter lasts only until the next change.
        /// </summary>
        private bool _hasMenuItems;
        private IServiceLocator _locator;
        private readonly ValuesList _valuesList;

        string _description = "The TopBar Values area";
        string _name = "ValuesArea";
        /// <summary>
        /// The same instance serves the forwarded IParameterProviderDN calls and the ValuesList.
        /// </summary>
        readonly ParameterProvider _parameterProvider = new ParameterProvider();

        /// <summary>
        /// Read once in Load and passed to every TopValueItem created there.
        /// </summary>
        private bool _timeoutSignalled;

        public Values()
        {
            InitializeComponent();

            // Subscribing here means any later change to the list refreshes the panel, including
            // changes made while state is loaded.
            _valuesList = new ValuesList(_parameterProvider);
            _valuesList.OnValuesListChanged +=ValuesListOnValuesListChanged;
        }

        #region IMenu
        public void Load(System.Xml.XmlNode menuItemNode, IServiceLocator locator)
        {
            // Stored before the null check so items registered later can still pass the locator to
            // their parameters.
            _locator = locator;

            if (menuItemNode == null)
                return;

            // Only the exact text "true" turns this on.
            _timeoutSignalled = menuItemNode.GetXmlAttribute("timeoutSignalled") == "true";

            foreach (XmlNode node in menuItemNode.ChildNodes)
            {
                // Comment nodes are skipped; every other child node is wrapped in a TopValueItem
                // and goes through the same AddItem path as a registered item.
                if (node.NodeType != XmlNodeType.Comment)
                    AddItem(new TopValueItem(node, true, _timeoutSignalled));
            }
        }

        public bool HasMenuItems
        {
            get { return _hasMenuItems; }
            set { _hasMenuItems = value; }
        }
        #endregion

        #region IObjectInfo

        /// <summary>
        /// The IObjectInfo members are explicit, so they can be reached only through the interface.
        /// The CLSID, MetaObject and Owner are null, and there are no sub-objects.
        /// </summary>
        string IObjectInfo.CLSID
        {
            get { return null; }
        }

        string IObjectInfo.Description
        {
            get { return _description; }

            set { _description = value; }
        }

        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        /// <summary>
        /// Stored but never read by this class.
        /// </summary>
        int IObjectInfo.ID { get; set; }

        object IObjectInfo.MetaObject
        {
            get { return null; }
        }

        string IObjectInfo.Name
        {
            get { return _name; }

            set { _name = value; }
        }

        object IObjectInfo.Owner
        {
            get { return null; }
        }

        int IObjectInfo.SubObjectsCount
        {
            get { return 0; }
        }

        #endregion

        #region IParameterProviderDN

        /// <summary>
        /// This and every other IParameterProviderDN member pass their arguments to
        /// _parameterProvider unchanged and return its out values.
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

        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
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

        #region IPersistStateDN

        /// <summary>
        /// result is always 0. Assigning ValuesListString is how the stored visibilities reach the
        /// list, and the panel refreshes through the list's change event.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var paramStg = new ParamStg(pUnkStateContext);

            // Tests whether the caller's flags include the factory default bit. If so, the stored
            // value is still read first, and the built-in three-item string is used only when
            // "ValuesList" is absent.
            if ((Convert.ToInt32(PersistStateFlags.PersistFactoryDefault) & persistStateFlag) != 0)
            {
                //restore factory default state:
                _valuesList.ValuesListString = paramStg.GetStrValue("ValuesList", "OwnShipNavigation|1;OwnShipHeading|1;OwnShipSpeed|1;");
            }           
            else
            {                
                // Falling back to the current string means a missing key leaves the list
                // unchanged.
                _valuesList.ValuesListString = paramStg.GetStrValue("ValuesList", _valuesList.ValuesListString);
            }
        }

        /// <summary>
        /// Writes the current list under the same key that LoadState_r reads; the flags and the
        /// clients enumerator are not used, and result is always 0.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
            var paramStg = new ParamStg(pUnkStateContext);

            paramStg.SetStrValue("ValuesList", _valuesList.ValuesListString);
        }



        #endregion

        #region IRegisterMenuItem

        public void RegisterItem(IMenuItemNode menuItemNode)
        {
            AddItem(menuItemNode);
        }

        public void UnRegisterItem(IMenuItemNode menuItemNode)
        {
            UnRegisterItem(menuItemNode.ItemName);
        }        

        /// <summary>
        /// Removes only the first child whose ValueName matches. AddItem sets that name to the
        /// namespace plus the name, so callers must pass the combined form. The ValuesList entry is
        /// left untouched.
        /// </summary>
        public void UnRegisterItem(string itemName)
        {
            // The match is collected first and removed after the loop, because changing Children
            // during the foreach would throw.
            UIElement toRemove = null;
            foreach (UIElement element in panel.Children)
            {
                var valuesElement = element as ITopBarValue;
                if (valuesElement != null && itemName == valuesElement.ValueName)
                {
                    toRemove = element;
                    break;
                }
            }
            if (toRemove != null)
            {
                panel.Children.Remove(toRemove);
            }
            _hasMenuItems = panel.Children.Count > 0;
        }

        /// <summary>
        /// Returns the ValuesList's own dictionary, not a copy made here.
        /// </summary>
        public Dictionary<string, IValueItem> RegisteredItems
        {
            get { return _valuesList.ValueItemDictionary; }
        }        
        
        #endregion

        #region EventHandlers

        private void ValuesListOnValuesListChanged(object sender, EventArgs e)
        {
            UpdateValuesVisibility();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Casts each child to ITopBarValue and to Control without checks, which holds only while
        /// AddItem is the only code that adds to the panel.
        /// </summary>
        private void UpdateValuesVisibility()
        {
            foreach (var children in panel.Children)
            {
                var element = (ITopBarValue)children;
                element.ValueVisibility = _valuesList.IsItemVisible(element.ValueName) ? Visibility.Visible : Visibility.Collapsed;

                var itemNode = ((Control)children).Tag as IMenuItemNode;
                if (itemNode != null)
                {
                    // Writes the applied state back so the menu item node agrees with what is on
                    // screen.
                    itemNode.IsVisible = element.ValueVisibility == Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Adds nothing when the node has no attributes, no "name" attribute, or an element name
        /// other than "Value" or "TwoValue".
        /// </summary>
        private void AddItem(IMenuItemNode menuItemNode)
        {
            XmlNode node = menuItemNode.ItemNode;
            bool itemIsVisible = menuItemNode.IsVisible;

            ITopBarValue areaElement = null;

            XmlAttributeCollection attribs = node.Attributes;
            if (attribs != null)
            {
                XmlAttribute attrName = attribs["name"];
                XmlAttribute attrNameSpace = attribs["namespace"];

                if (attrName != null)
                {
                    switch (node.Name)
                    {
                        case "Value":
                            var selfProvider1 = new TopLineValueParameter(menuItemNode, node, _locator); 
                            // Receives the plain name, which the assignment below replaces with
                            // the namespaced one.
                            areaElement = new ValueArea(selfProvider1, attrName.InnerText, 
                                itemIsVisible ? Visibility.Visible : Visibility.Collapsed);
                            break;
                        case "TwoValue":
                            // The first two child nodes feed the two halves in order. Comment and
                            // other non-element nodes count as children here, unlike in Load.
                            var selfProvider2 = new TopLineValueParameter(menuItemNode, node.ChildNodes[0], _locator);
                            var selfProvider3 = new TopLineValueParameter(menuItemNode, node.ChildNodes[1], _locator);
                            areaElement = new TwoValueArea(selfProvider2, selfProvider3, attrName.InnerText, 
                                itemIsVisible ? Visibility.Visible : Visibility.Collapsed);
                            break;
                    }

                    // The Tag keeps the menu item node so UpdateValuesVisibility can write
                    // visibility back to it.
                    if(areaElement != null)
                    {
                        ((Control) areaElement).Tag = menuItemNode;

                        // The namespace is joined with no separator, so namespace "Nav" and name
                        // "Speed" give "NavSpeed"; without a namespace the name is used alone.
                        areaElement.ValueName = (attrNameSpace != null ? attrNameSpace.InnerText : "") + attrName.InnerText;

                        panel.Children.Add((UIElement)areaElement);
                        
                        // Update list. Need to sync item visibility state:
                        var valueItem = new ValuesList.ValueItem(areaElement.ValueName, itemIsVisible, true)
                                        {
                                            ForceTitleTranslate = menuItemNode.ForceTitleTranslate
                                        };
                        // The check below treats valueItem.IsVisible after this call as the list's
                        // state. When it differs from the requested state, the list's state wins
                        // for the control, while the menu item node keeps its own value until the
                        // next refresh.
                        _valuesList.UpdateItem(valueItem, false);

                        if (valueItem.IsVisible != itemIsVisible)
                        {
                            // Sync with registered item visibility state:
                            areaElement.ValueVisibility = valueItem.IsVisible ?
                                        Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }
                // Recomputed whenever the node has attributes, even if no control was added.
                _hasMenuItems = panel.Children.Count > 0;
            }
        }
        #endregion
    }
}
