/*
 * Hosts the bottom bar control. It binds its view to a BottomBarData instance and shows or hides
 * the tabs and workspace children depending on which sub-nodes the menu XML contains. It also
 * forwards mode-tab calls from that data object to the tabs control. It publishes one boolean
 * parameter, UseUTC, through an owned ParameterProvider: the parameter-interface members pass
 * straight through to that provider, and the provider's change event is copied into BottomBarData.
 * Load must run on the built control, because it creates the beamformer on/off wrapper before
 * BottomBarData subscribes to its services.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.Object;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.PersistState;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// Interaction logic for BottomBar.xaml
    /// </summary>
    public partial class BottomBar : IMenu, IBottomBarModes, IObjectInfo, IParameterProviderDN, IPersistStateDN
    {
        /// <summary>
        /// Created in the constructor with this control as its parent, so its mode notifications
        /// come back through Add, Clear and Select.
        /// </summary>
        private readonly BottomBarData _bottomBarData;
        /// <summary>
        /// Holds the UseUTC parameter registered in the constructor; the IParameterProviderDN
        /// members below delegate to it.
        /// </summary>
        private readonly ParameterProvider _parameterProvider = new ParameterProvider();
        private readonly BoolParameter _useTimeFormatUTCParameter = new BoolParameter();
        private string _description = "The BottomBar";
        /// <summary>
        /// Stays null until the first Load with a non-null menu node; later Loads keep that first
        /// instance.
        /// </summary>
        private TruOnOffStateViewModelsWrapper _truOnOffStateViewModelsWrapper;

        public BottomBar()
        {
            ((IObjectInfo) this).Name = "BottomBar";

            InitializeComponent();

            // A locally set null DataContext stops WPF from passing the BottomBarData assigned
            // below down to this child, so its bindings do not resolve against the bar's data.
            workspaceControl.DataContext = null;

            // Set to collapsed in the xaml-file

            Beamformer1.DataContext = null;
            // The two beamformer indicators are cut off from the inherited DataContext in the same
            // way; both are later handed to the on/off wrapper in Load.
            Beamformer2.DataContext = null;

            _bottomBarData = new BottomBarData(this);
            // This is assigned after the child DataContexts are cleared; from here on, bindings in
            // the bar's own XAML resolve against BottomBarData.
            DataContext = _bottomBarData;

            // Registers UseUTC with default false, which matches BottomBarData's initial UseUTC
            // value, so nothing needs copying at start.
            _parameterProvider.Add(_useTimeFormatUTCParameter.Initialize("UseUTC",
                                                                         "Use UTC time format (true)",
                                                                         false));
            // The handler is attached after the parameter is added and after _bottomBarData
            // exists, so it never runs against a null data object.
            _parameterProvider.ParameterChanged += ParameterProviderParameterChanged;
        }

        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Only UseUTC is handled; any other name falls through with no effect.
            switch (args.Name)
            {
                case "UseUTC":
                    // BottomBarData keeps this value even before its own Load and hands it to the
                    // date and time manager when that manager is created.
                    _bottomBarData.UseUTC = _useTimeFormatUTCParameter.Value;
                    break;
            }
        }

        /// <summary>
        /// Expects a non-null locator, which is passed to each child and to BottomBarData. A null
        /// menu node skips the visibility and wrapper setup but still reaches BottomBarData.Load,
        /// which then collapses the whole bar.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (menuItemNode != null)
            {
                // For example, a node with a Tabs child but no SaWorkspaceMenu child leaves the
                // tabs visible and loaded from that child, and collapses the workspace control.
                SetControlVisibility(menuItemNode, locator, tabs, "Tabs");
                SetControlVisibility(menuItemNode, locator, workspaceControl, "SaWorkspaceMenu");

                // Create this one when someone wants it...

                if (_truOnOffStateViewModelsWrapper == null)
                {
                    _truOnOffStateViewModelsWrapper = new TruOnOffStateViewModelsWrapper(Beamformer1,
                                                                                         Beamformer2,
                                                                                         menuItemNode,
                                                                                         locator);
                }
            }

            //  Continue to do the rest of the work.
            _bottomBarData.Load(menuItemNode, locator);
        }

        /// <summary>
        /// The sub-node is looked up before uiElement is checked, so menuItemNode must not be null;
        /// Load calls this only inside its null check. Visibility depends only on whether the
        /// sub-node exists. A visible element that also implements IMenu is loaded with that
        /// sub-node, not with the whole menu node.
        /// </summary>
        private static void SetControlVisibility(XmlNode menuItemNode, IServiceLocator locator, UIElement uiElement,
                                                 string subNodeName)
        {
            XmlNode node = menuItemNode.SelectSingleNode(subNodeName);
            if (uiElement != null)
            {
                uiElement.Visibility = (node == null) ? Visibility.Collapsed : Visibility.Visible;
                if (uiElement.Visibility == Visibility.Visible)
                {
                    IMenu menu = uiElement as IMenu;
                    if (menu != null)
                        menu.Load(node, locator);
                }
            }
        }

        // Implementation of IMenu
        public bool HasMenuItems
        {
            // Always reports menu items; assignments are ignored.
            get { return true; }
            set { }
        }

        /// <summary>
        /// These IBottomBarModes members forward to the tabs control; BottomBarData calls them to
        /// rebuild the mode tabs and to select one when the mode parameter changes.
        /// </summary>
        public void Add(List<string> modeNames)
        {
            tabs.Add(modeNames);
        }

        public void Add(string modeName)
        {
            tabs.Add(modeName);
        }

        public void Clear()
        {
            tabs.Clear();
        }

        public void Select(string modeName)
        {
            tabs.Select(modeName);
        }

        #region IObjectInfo

        /// <summary>
        /// These IObjectInfo members return fixed empty values, except Name (set in the
        /// constructor) and Description and ID, which keep whatever is assigned. There are no
        /// sub-objects, no owner, no meta object and no class id.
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

        int IObjectInfo.ID { get; set; }

        object IObjectInfo.MetaObject
        {
            get { return null; }
        }

        string IObjectInfo.Name { get; set; }

        object IObjectInfo.Owner
        {
            get { return null; }
        }

        int IObjectInfo.SubObjectsCount
        {
            get { return 0; }
        }

        #endregion IObjectInfo

        #region IParameterProvider

        /// <summary>
        /// Each member of this region passes its arguments unchanged to _parameterProvider, so
        /// outside clients can find, read, set and subscribe to UseUTC here. The result codes come
        /// straight from the provider.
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

        #region IPersistState
        /// <summary>
        /// Both persistence methods report result 0 without reading the context or storing
        /// anything, so no state of this control is restored or saved.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0; // for now just fake a call
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;// for now just fake a call
        }
        #endregion
    }
}
