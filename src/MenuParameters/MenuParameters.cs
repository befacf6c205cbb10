/*
 * Builds menu button parameters from XML configuration nodes and launches the dialog or parameter
 * command behind a menu button. ButtonParameter reads a node's type to create a typed display
 * parameter. It then registers its proxies in one ParameterProxySet subscribed under a server
 * prefix, and chains value change events: a source value triggers a look-up whose reply
 * resubscribes the display parameter, and a source list is walked one entry per reply.
 * DialogHelper decides from a button node whether it wraps such a parameter or a dialog type
 * loaded from a file, and keeps its translated name current. WindowHelper tests whether a WPF
 * window still has a native handle.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;
using Lornevia.CommonAndInterfaces.Interop.MmiManagement;

namespace Lornevia.MenuManagement.MenuParameters
{
  /// <summary>
  /// Wraps one typed display parameter and, when the node has an ActiveSource child, redirects it
  /// at run time to the path returned by a look-up. It can also gather a set of paths that
  /// ApplyToAll writes to.
  /// </summary>
  public class ButtonParameter : IButtonParameter, IButtonParameterDebug, IDataSourceObserver
  {
    /// <summary>
    /// True only when the location attribute is exactly "Auto"; then this object is registered as a
    /// data source observer, and NotifyActiveSourceChanged uses the server name it is given.
    /// </summary>
    private bool _useRemote;

    /// <summary>
    /// Start resets the list index and the gathered paths; Continue resumes at the current index
    /// after a look-up reply.
    /// </summary>
    public enum PollActive
    {
      Start,
      Continue,
    }

    /// <summary>
    /// Holds every proxy added in InitializeParameters, so they are subscribed and unsubscribed
    /// together under one prefix. The two look-up proxies are not in it.
    /// </summary>
    private ParameterProxySet _paramSet;

    private string _serverApplicationPrefix = "Local"; // This member is used for remote menu feature

    /// <summary>
    /// Comes from ActiveSource's parameter attribute. When null, no look-up chain is wired and the
    /// display parameter initializes itself.
    /// </summary>
    private string _activeParameterName;
    /// <summary>
    /// Either empty or ending in '/'. For example, rootPath "Machines" becomes "Machines/", so
    /// source "A" yields the look-up path "Machines/A/LookUpPath".
    /// </summary>
    private string _activeRootPath;
    /// <summary>
    /// Comma-split entries of the list parameter. It stays null until the first list value arrives,
    /// and PollActiveList does nothing while it is null.
    /// </summary>
    private string[] _activeList;
    private string _parameterListName;

    /// <summary>
    /// Paths returned by apply-to-all look-ups during one list walk, in reply order; cleared at
    /// each Start.
    /// </summary>
    private readonly ArrayList _applyToAllPaths = new ArrayList(10);

    private string _currentParameterPath = "";

    protected IDisplayButtonParameter DisplayParameter;
    protected IStringParameterProxy ParameterSource;
    protected IStringParameterProxy ParameterList;
    protected IStringParameterProxy LookUpParameter;
    protected IStringParameterProxy LookUpApplyToAllParameter;

    public ButtonParameter()
    {
    }

    /// <summary>
    /// The order matters. The proxies must exist before Initialize subscribes their events, and
    /// CreateParameter must run first because InitializeParameters uses DisplayParameter.
    /// </summary>
    public ButtonParameter(XmlNode parameterNode, IServiceLocator locator)
    {
      CheckArguments(parameterNode, locator);

      ParameterSource = new StringParameterProxy();
      ParameterList = new StringParameterProxy();
      LookUpParameter = new StringParameterProxy();
      LookUpApplyToAllParameter = new StringParameterProxy();

      CreateParameter(parameterNode, locator);
      Initialize(parameterNode, locator);
    }

    protected void CheckArguments(XmlNode parameterNode, IServiceLocator locator)
    {
      if (parameterNode == null)
      {
        throw new ArgumentNullException("parameterNode",
                                        "ButtonParameter constructor must have a parameterNode description");
      }

      if (locator == null)
      {
        throw new ArgumentNullException("locator",
                                        "ButtonParameter constructor must have a locator object");
      }
    }

    protected void CreateParameter(XmlNode parameterNode, IServiceLocator locator)
    {
      // Matching is exact and case-sensitive, and an unrecognized type leaves DisplayParameter
      // null. A missing type attribute makes the indexer return null, so this line throws. "bool"
      // also uses an int proxy.
      switch (parameterNode.Attributes["type"].InnerText)
      {
        case "string":
          DisplayParameter = new StringDisplayButtonParameter(this, new StringParameterProxy(), parameterNode, locator);
          break;

        case "long" :
          DisplayParameter = new LongLongDisplayButtonParameter(this, new LongLongParameterProxy(), parameterNode, locator);
          break;

        case "int":
            DisplayParameter = new IntDisplayButtonParameter(this, new IntParameterProxy(), parameterNode, locator);
            break;

        case "bool":
            // The bool display parameter is backed by an int proxy rather than a bool one.
            DisplayParameter = new BoolDisplayButtonParameter(this, new IntParameterProxy(), parameterNode, locator);
            break;

        case "double":
            DisplayParameter = new DoubleDisplayButtonParameter(this, new DoubleParameterProxy(), parameterNode, locator);
            break;

      }
    }

    protected void Initialize(XmlNode parameterNode, IServiceLocator locator)
    {
      // read the location attribute and set the appropriate strategy
      switch (parameterNode.Attributes["location"].InnerText)
      {
        case "Auto":
          _useRemote = true;
          break;

        case "Local":
        default:
          _useRemote = false;
          break;
      }
      // This member is used for remote menu feature 
      // handle the use source node
      XmlNode activeSource = parameterNode.SelectSingleNode("ActiveSource");

      if (activeSource != null)
      {
        // Once ActiveSource is present, its parameter attribute is required; the rootPath and
        // sourceList attributes are optional.
        _activeParameterName = activeSource.Attributes["parameter"].InnerText;

        XmlAttribute initPath = activeSource.Attributes["rootPath"];
        _activeRootPath = initPath == null ? "" : initPath.InnerText;
        if (_activeRootPath.Length > 0)
        {
          _activeRootPath += '/';
        }

        XmlAttribute list = activeSource.Attributes["sourceList"];
        // A null list name means no list parameter is created and no apply-to-all walk can ever
        // start.
        _parameterListName = (list == null) ? null : list.InnerText;
      }

      // Now initialize all the parameters
      InitializeParameters(locator.LocateService(typeof(IParameterServer)) as IParameterServer);

      // remote menu specific
      if (_useRemote)
      {
        // The observer is registered only in remote mode and only if the locator provides a data
        // source manager.
        var source = locator.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
        if (source != null)
        {
          source.AddDataSourceObserver(this);
        }
      }
    }

    /// <summary>
    /// With an active source, the display parameter is not initialized here; it gets its path later
    /// through ChangeSubscription in the look-up reply. Any exception is logged at debug level and
    /// swallowed, which can leave the set only partly filled.
    /// </summary>
    private void InitializeParameters(IParameterServer parameterServer)
    {
      try
      {
        _paramSet = new ParameterProxySet(parameterServer);
        if (_activeParameterName != null)
        {
          _paramSet.Add(ParameterSource.Initialize(_activeParameterName));
          ParameterSource.ValueChangeEvent += ParameterSourceValueChangeEvent;
          if (_parameterListName != null)
          {
            _paramSet.Add(ParameterList.Initialize(_parameterListName));
            ParameterList.ValueChangeEvent += ParameterListValueChangeEvent;
          }
          LookUpParameter.ValueChangeEvent += LookUpParameterValueChangeEvent;
          LookUpApplyToAllParameter.ValueChangeEvent += LookUpApplyToAllParameterValueChangeEvent;
        }
        else
        {
          DisplayParameter.Initialize();
        }

        // The display parameter joins the set in both branches. Its prefix is set before
        // Subscribe, so it subscribes under the same server as the rest.
        _paramSet.Add(DisplayParameter.Parameter);
        DisplayParameter.ServerPrefix = _serverApplicationPrefix;
        _paramSet.Subscribe(_serverApplicationPrefix); // This member is used for remote menu feature
      }

      catch (Exception e)
      {
        MsgLog.LogDebugMessage("Failed in MenuCtrl.InitializeParameters: " + e.Message);
      }
    }

    private void TerminateParameters()
    {
        _paramSet.Terminate();
    }

    /// <summary>
    /// Points the proxy at paramString on the current data source and on the display parameter's
    /// server, writes the display parameter's name to it, then polls. The reply arrives through the
    /// proxy's ValueChangeEvent handler, not as a return value. Only a NullReferenceException is
    /// caught here.
    /// </summary>
    private void LookUp(IStringParameterProxy lookUp, string paramString)
    {
      if (lookUp == null)
      {
        throw new ArgumentNullException("lookUp");
      }

      try
      {
        lookUp.Path = paramString;
        lookUp.DataSource = _serverApplicationPrefix;
        lookUp.Server = DisplayParameter.Parameter.Server;
        lookUp.Set(DisplayParameter.Name);
        lookUp.PollValue();
      }
      catch (NullReferenceException e)
      {
        MsgLog.LogExMessage("Failed in ButtonParameter LookUp: ", e, MessageType.Error, true);
      }
    }

    public IDisplayButtonParameter Parameter
    {
      get { return (DisplayParameter); }
    }

    /// <summary>
    /// Handles one entry of _activeList per call, and the reply handler calls back with Continue,
    /// so entries are processed strictly in order. For example, with the list "A,,B": A is looked
    /// up and the index becomes 1. Its reply skips the empty entry 1 and looks up B, moving the
    /// index to 3. B's reply then finds 3 out of range and stops, with two paths gathered.
    /// </summary>
    public void PollActiveList(PollActive pollState)
    {
      if (_activeList == null)
      {
        return;
      }

      try
      {
        if (pollState == PollActive.Start)
        {
          // The walk position lives on DisplayParameter.ListIndex, so the display parameter
          // carries this state between calls.
          DisplayParameter.ListIndex = 0;
          _applyToAllPaths.Clear();
        }

        if (DisplayParameter.ListIndex >= 0 && DisplayParameter.ListIndex < _activeList.Length)
        {
          if (_activeList[DisplayParameter.ListIndex].Length > 0)
          {
            /* Root path plus list entry plus path to look-up parameter*/
            LookUp(LookUpApplyToAllParameter,
                   _activeRootPath + _activeList[DisplayParameter.ListIndex] + "/LookUpPath");
          }
          else
          {
            // An empty entry sends no look-up, so no reply would continue the chain: it moves on
            // to the next entry at once.
            DisplayParameter.ListIndex++;
            PollActiveList(PollActive.Continue);
            return;
          }

          // The index advances right after the look-up is sent, so the reply's Continue call
          // handles the next entry.
          DisplayParameter.ListIndex++;
        }
      }
      catch (NullReferenceException e)
      {
        MsgLog.LogExMessage("Error in PollActiveList: ", e, MessageType.Error, true);
      }
    }

    /// <summary>
    /// Passes each gathered path to the display parameter in reply order. If no walk has completed
    /// or every entry was empty, nothing is set.
    /// </summary>
    public void ApplyToAll()
    {
      foreach (var applyToAllPath in _applyToAllPaths)
      {
        DisplayParameter.SetValue((string) applyToAllPath);
      }
    }

    /// <summary>
    /// A non-empty source value starts a look-up under the root path. An empty value clears the
    /// current path and disables the button, and unsubscribes the display parameter only if it has
    /// a path and is valid.
    /// </summary>
    private void ParameterSourceValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
    {
      if (args.parameterValue == null)
      {
        return;
      }

      String source = args.parameterValue.ToString();

      if (source != null)
      {
        if (source.Length > 0)
        {
          LookUp(LookUpParameter, _activeRootPath + source + "/LookUpPath");
        }
        else
        {
          _currentParameterPath = "";
          DisplayParameter.Enabled = false;
          if (DisplayParameter.Parameter.Path != null && DisplayParameter.Parameter.IsValid())
          {
            DisplayParameter.Parameter.Unsubscribe();
          }
        }
      }
      else
      {
        _currentParameterPath = "";
        DisplayParameter.Enabled = false;
        if (DisplayParameter.Parameter.Path != null && DisplayParameter.Parameter.IsValid())
        {
          DisplayParameter.Parameter.Unsubscribe();
        }
        MsgLog.LogDebugMessage("No active path found");
      }
    }

    /// <summary>
    /// Every new list value restarts the walk from the first entry and discards the paths gathered
    /// so far. Entries are not trimmed, so "A, B" gives "A" and " B".
    /// </summary>
    private void ParameterListValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
    {
      if (args.parameterValue == null)
      {
        return;
      }

      _activeList = null;
      _activeList = args.parameterValue.ToString().Split(new Char[] {','});
      if (_activeList == null)
      {
        MsgLog.LogDebugMessage("No list found in parameterList_ValueChangeEvent");
        return;
      }

      PollActiveList(PollActive.Start);
    }

    /// <summary>
    /// Handles the reply to the source look-up. An empty path disables the button. Otherwise the
    /// display parameter is moved to the returned path before it is enabled, then polled so that it
    /// shows the current value.
    /// </summary>
    private void LookUpParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
    {
      if (args.parameterValue == null)
      {
        return;
      }

      try
      {
        _currentParameterPath = args.parameterValue.ToString();
        if (_currentParameterPath.Length == 0)
        {
          DisplayParameter.Enabled = false;
        }
        else
        {
          DisplayParameter.ChangeSubscription(_currentParameterPath);
          DisplayParameter.Enabled = true;
          DisplayParameter.Parameter.PollValue();
        }
      }
      catch (NullReferenceException e)
      {
        MsgLog.LogExMessage("Failed in lookUpParameter_ValueChangeEvent", e, MessageType.Error, true);
      }
    }

    /// <summary>
    /// Each reply records its path and advances the walk. A reply with a null value returns early,
    /// which ends the walk at that entry.
    /// </summary>
    private void LookUpApplyToAllParameterValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
    {
      if (args.parameterValue == null)
      {
        return;
      }

      try
      {
        String parameterPath = args.parameterValue.ToString();
        _applyToAllPaths.Add(parameterPath);
        PollActiveList(PollActive.Continue);
      }
      catch (NullReferenceException e)
      {
        MsgLog.LogExMessage("Failed in lookUpApplyToAllParameter_ValueChangeEvent", e, MessageType.Error, true);
      }
    }

    // This member is used for remote menu feature
    public void NotifyActiveSourceChanged(string bstrServerApplication)
    {
      // In local mode the server name passed in is ignored. The whole set is unsubscribed before
      // the prefix changes and then subscribed again under the new one.
      _serverApplicationPrefix = _useRemote? bstrServerApplication : "Local";
      if (DisplayParameter != null)
      {
        _paramSet.Unsubscribe();
        DisplayParameter.ServerPrefix = _serverApplicationPrefix;
        _paramSet.Subscribe(_serverApplicationPrefix);
      }
    }

    /*
     * IButtonParameterDebug interface
     */
    public string ParameterName
    {
      get { return Parameter.Name; }
    }

    public string ParameterPath
    {
      get
      {
        return Parameter.Parameter.Path;
      }
    }

    public string ActiveParameterName
    {
      get { return _activeParameterName; }
    }

    public string ActiveRootPath
    {
      get { return _activeRootPath; }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later additions and clears.
    /// </summary>
    public ArrayList ApplyToAllPaths
    {
      get { return _applyToAllPaths; }
    }

    public string[] ActiveList
    {
      get { return _activeList; }
    }
}

  public class ParameterHelperMethods
  {

    /// <summary>
    /// Creates an EnableParameter for each EnableParameter child in document order, numbered 0, 1,
    /// 2 as the sequence is enumerated, and registers parameterUser with each one.
    /// </summary>
    public static void SubscribeToEnableParameters(IParameterUser parameterUser, XmlNode menuItemNode, IServiceLocator locator)
    {
        var enableParameterNodes = menuItemNode.SelectNodes("EnableParameter");
        int i = 0;
        if (enableParameterNodes != null)
        {
            foreach (EnableParameter enableParameter in enableParameterNodes.Cast<XmlNode>().Select(node => new EnableParameter(node, locator, i++)))
            {
                enableParameter.Advice(parameterUser);
            }
        }
    }

    /// <summary>
    /// Returns null for a null node. The ButtonParameter is not stored here; the display parameter
    /// receives it as its first constructor argument. The user is advised only when both the user
    /// and the display parameter are non-null.
    /// </summary>
    public static IDisplayButtonParameter MakeParameter(IParameterUser parameterUser, XmlNode parameterNode, IServiceLocator locator)
    {
      IDisplayButtonParameter parameter = null;
      if (parameterNode != null)
      {

        var buttonParameter = new ButtonParameter(parameterNode, locator);
        parameter = buttonParameter.Parameter;
        if (parameterUser != null && parameter != null)
        {
          parameter.Advice(parameterUser);
        }
      }

      return parameter;
    }

    /// <summary>
    /// Rebuilds the map from "key|value" pairs separated by ';'. For example, "a|1;b|2" gives a→1
    /// and b→2. Entries that do not split into exactly two parts, such as "c" or "d|e|f", are
    /// skipped. A duplicate key makes Hashtable.Add throw after the earlier entries have been
    /// added.
    /// </summary>
    public static void FillMapList(string valueList, Hashtable valueListMap)
    {
      // Clear current list
      valueListMap.Clear();

      var pairs = valueList.Split(";".ToCharArray());

      foreach (var entry in pairs)
      {
        var keyAndValue = entry.Split("|".ToCharArray());

        if (keyAndValue.Length == 2)
        {
          valueListMap.Add(keyAndValue[0], keyAndValue[1]);
        }
      }
    }
  }

  /// <summary>
  /// Drives one menu button's action, either a parameter command or a dialog component. It also
  /// tracks the button's translated name.
  /// </summary>
  public class DialogHelper : ILanguageUser
  {
      private readonly IServiceLocator _locator;
      private readonly string _dialogType;
      private readonly IDisplayButtonParameter _parameter;
      private readonly ILanguageManager _languageManager;
      private readonly string _languageNamespace;
      private readonly string _untranslatedText;
      private readonly ILanguageUser _parent;
      private readonly string _fileName;
      private readonly bool _runSingle;
      private readonly string _launchInfo = "";

      /// <summary>
      /// Holds the last launched instance so that run-single mode can bring it forward instead of
      /// creating another. It is cleared on close, on disposal, or after a start outside run-single
      /// mode.
      /// </summary>
      private object _dialog;
      private string _name = "";
      private readonly bool _isDialog = true;
      /// <summary>
      /// Captured from the parameter's non-poll change events. LaunchDialog needs it before it can
      /// attach storage.
      /// </summary>
      private ParameterBase _parameterBase;
      private bool _modeless;

      public DialogHelper()
      {
          
      }
      /// <summary>
      /// The name and namespace attributes are optional. Without a Dialog child, neither a
      /// parameter nor a dialog type is set, so LaunchDialog does nothing even though IsDialog
      /// stays true.
      /// </summary>
      public DialogHelper(ILanguageUser parent, XmlNode buttonNode, IServiceLocator locator)
    {
      _parent = parent;
      _locator = locator;

      // Store original name
      XmlAttribute name = buttonNode.Attributes["name"];
      if (name != null)
      {
        _untranslatedText = name.InnerText;
      }

      XmlAttribute languageNamespace = buttonNode.Attributes["namespace"];
      if (languageNamespace != null)
      {
        _languageNamespace = languageNamespace.InnerText;
      }

      // Subscribe to active language changes
      _languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
      if (_languageManager != null)
      {
        _languageManager.Advice(this); 
      }
      XmlNode xmlDialog = buttonNode.SelectSingleNode("Dialog");
      if (xmlDialog != null)
      {
        XmlNode runAttr = xmlDialog.Attributes.GetNamedItem("run");
        // Only the exact value "single" enables reuse of a running instance.
        if (runAttr != null && "single" == runAttr.InnerText)
        {
          _runSingle = true;
        }

        /* check if the dialog is a parameter or a dialog */
        XmlNode neededParameter = xmlDialog.SelectSingleNode("Parameter");
        if (neededParameter != null) // it is a parameter.
        {
          _isDialog = false;
          // The parent is passed as a parameter user only if it implements IParameterUser;
          // otherwise MakeParameter skips advising it.
          _parameter = ParameterHelperMethods.MakeParameter(parent as IParameterUser, neededParameter, locator);
          _parameter.Parameter.ValueChangeEvent += Parameter_ValueChangeEvent;
        }
        else // its a dialog
        {
          _isDialog = true;
          _dialogType = XmlUtilites.GetXmlAttribute(xmlDialog, "type");
          string windowPath = XmlUtilites.GetXmlAttribute(xmlDialog, "path");

          string flag = XmlUtilites.GetXmlAttribute(xmlDialog, "modeless");
          // Only the exact string "true" makes the dialog modeless.
          if(flag != null && flag == "true")
          {
              _modeless = true;
          }

          _launchInfo = XmlUtilites.GetXmlAttribute(xmlDialog, "launchInfo");

          // The path attribute is resolved relative to the application root and turned into an
          // absolute file path for instantiation.
          _fileName = System.IO.Path.GetFullPath(ApplicationProperties.ApplicationRootPath + "\\" + windowPath);
        }
      }
    }

      private void Parameter_ValueChangeEvent(
          object sender, ParameterProxy.ValueChangeEventArgs args)
      {
          // Poll replies are ignored, so only other change types replace the captured parameter
          // object.
          if (args.changeType == ParameterProxy.ChangeType.PollValue)
          {
              return;
          }
          _parameterBase = args.parameterObject as ParameterBase;
      }

      public bool IsDialog
    {
        get { return _isDialog; }
    }

    public string Name
    {
        get { return _name; }
    }

    /// <summary>
    /// For a parameter button, it attaches storage if needed and runs the command. For a dialog
    /// button, it reuses a running single instance or creates and starts a new one. Every failure
    /// is logged at Info level and swallowed.
    /// </summary>
    public void LaunchDialog(IParamStg storage)
    {
      try
      {
        if (_parameter != null)
        {
            if (_parameterBase != null)
            {
                object pvar;
                int hr;
                string msg;
                _parameterBase.GetAttribute_r("Storage", out pvar, out hr, out msg);
                // Storage is attached only when the attribute is empty, the read succeeded with hr 0
                // and a storage was given, so an existing storage is never overwritten.
                if (pvar == null && hr == 0 && storage != null)
                {
                    _parameterBase.SetAttribute_r("Storage", storage.OpenKey("MainMenu"), out hr, out msg);
                }
            }

          _parameter.DoCommand();
        }
        else if(_dialogType != null && _locator != null)
        {
          /* initialize Args with values that IComponents always need. */
          var args = new object[2];
          // Components always receive two arguments: the component integrator, and a storage key
          // named after the last dot-separated segment of the type. For example,
          // "Tools.Editor.SettingsDialog" opens "SettingsDialog" under "MainMenu".
          args[0] = _locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;

          /* find the paramter storage */
          string[] split = _dialogType.Split(new char[] { '.' });
          if (storage != null)
          {
            var storage2 = new ParamStg(storage.OpenKey("MainMenu"));
            object menu = storage2.OpenKey(split[split.Length - 1]);
            args[1] = menu;
          }
          else
          {
            args[1] = null;
          }

          bool moduleRunning = false; // flag indicating if the requested component already is running
          // Reuse is tried only in run-single mode with a remembered instance. A WPF window is
          // brought topmost; otherwise a Windows Forms control is brought to the front, or
          // forgotten if it is disposed.
          if(_dialog != null && _runSingle )
          {
              var frm = _dialog as System.Windows.Forms.Form;
              var wnd = _dialog as System.Windows.Window;
              if (!RestartForm(wnd, ref moduleRunning)) // first see if its a window 
              { // then it must be a form.
                  RestartForm(frm, ref moduleRunning);
              }
          }

          // When nothing was reused, a new instance is created from the resolved file and the type
          // name.
          if(moduleRunning == false) // we need to physical start the module
          {
              /* Create an instance */
              _dialog = Instantiator.CreateInstance<object>(_fileName, _dialogType);

              var m_iFormControl = _dialog as IFormControl;
              /* everything below is .net */
              var m_iForm = _dialog as IForm;
              var m_iForm2 = _dialog as IForm2;

              var win = m_iForm2 as System.Windows.Window;
              if (win != null)
              {
                  // Only an IForm2 that is a WPF Window gets this hook, which clears the
                  // remembered instance when the window closes.
                  win.Closed+=form2_Closed;
              }

              /* Activate the form */
              if (false == StartForm(m_iForm2, args))
              {
                  if (false == StartForm(m_iForm, args))
                  {
                      StartForm(m_iFormControl, args); // well this is all we can do.
                  }
              }
          }
        }
      } catch (Exception e)
      {
        MsgLog.LogExMessage("Could not launch dialog.", e, MessageType.Info, true);
      }
    }

      /// <summary>
      /// Clears the remembered instance so that the next launch creates a fresh window.
      /// </summary>
      void form2_Closed(object sender, EventArgs e)
      {
          _dialog = null;
      }

      /// <summary>
      /// Setting Topmost is the only step taken for a running window; it also marks the module as
      /// running so no new instance is made.
      /// </summary>
      private bool RestartForm(System.Windows.Window window, ref bool moduleRunning)
      {
          if (window != null)
          {
              window.Topmost = true; // bring it to the very front
              moduleRunning = true;
              return true;
          }
          return false;
      }

      /// <summary>
      /// A disposed control is forgotten rather than revived, so moduleRunning stays false and a
      /// new instance is created.
      /// </summary>
      private void RestartForm(System.Windows.Forms.Control form, ref bool moduleRunning)
      {
          if (form != null)
          {
              if (!form.IsDisposed)
              { // just bring the form to the front
                  form.BringToFront();
                  moduleRunning = true;
              }
              else // the form has been disposed and we must restart.
              {
                  _dialog = null;
              }
          }
      }

      /// <summary>
      /// Receives the whole argument array as one enumerable. The instance is cleared right after
      /// activation, so it is never reused even in run-single mode.
      /// </summary>
      private void StartForm(IFormControl iFormControl, System.Collections.IEnumerable initObject)
      {
          if (iFormControl != null)
          {
              iFormControl.Initialize(initObject);
              /* 0 = NonModal, 1 = Modal */
              iFormControl.Activate(0);
              _dialog = null; 
              return;
          }

          if (initObject == null)
          {
              throw new ArgumentNullException("initObject");
          }
      }

      /// <summary>
      /// Initialized with the integrator as service provider and the storage key wrapped in a
      /// ParamStg, then activated non-modally. The instance is remembered only in run-single mode.
      /// </summary>
      private bool StartForm(IForm iForm, object[] initObject)
      {
          if (iForm != null)
          {
              iForm.Initialize((IServiceProvider)initObject[0],
                               new ParamStg(initObject[1]),
                               null);

              /* 0 = NonModal, 1 = Modal */
              iForm.Activate(0);
              if (!_runSingle)
              {
                  _dialog = null;
              }
              return true;
          }
          return false;
      }

      /// <summary>
      /// LaunchInfo is set before Initialize. The form is shown over the application's main window,
      /// modeless or not according to the modeless attribute.
      /// </summary>
      private bool StartForm(IForm2 iForm, object[] initObject)
      {
          if (iForm != null)
          {
              iForm.LaunchInfo = _launchInfo;
              iForm.Initialize((IServiceProvider)initObject[0],
                               new ParamStg(initObject[1]),
                               null);

              iForm.Show(System.Windows.Application.Current.MainWindow, _modeless);
              if (!_runSingle)
              {
                  _dialog = null;
              }
              return true;
          }
          return false;
      }


      /* implementation of ILanguageUser */
      public void OnLanguageChanged(object sender, EventArgs e)
    {
      // Name is only updated here, so it stays empty until the first language change notification
      // arrives.
      _name = _languageManager.GetString(_languageNamespace, _untranslatedText);

      // Forward language changed message to parent
      if (_parent != null)
      {
        _parent.OnLanguageChanged(sender, e);
      }
    }
  }

  /// <summary>
  /// see: http://stackoverflow.com/questions/2236120/wpf-how-to-check-hidden-windows-and-dismiss-them-on-app-exit
  /// </summary>
  public class WindowHelper
  {
      /// <summary>
      /// Treats a window with no native handle as disposed; this also covers a window that was
      /// never shown.
      /// </summary>
      public static bool IsDisposed(System.Windows.Window window)
      {
          return new System.Windows.Interop.WindowInteropHelper(window).Handle == IntPtr.Zero;
      }
  }

}
