using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.Host;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.BottomBar;
using Lornevia.MenuManagement.Menu;
using Lornevia.MenuManagement.TopBar;

namespace MenuHost
{
    /// <summary>
    /// The host's main window: the top bar along the top, the bottom bar along the bottom and the menu
    /// at the right side, built from MenuTree.xml and served by the host's services (the stand-ins).
    /// </summary>
    public class MainWindow : Window
    {
        private readonly ParameterServer _parameterServer = new ParameterServer();
        private readonly LanguageManager _languageManager = new LanguageManager();
        private readonly SkinManager _skinManager = new SkinManager();
        private readonly TopBar _topBar = new TopBar();
        private readonly MenuSystem _menuSystem = new MenuSystem();

        // The host's state storage (in memory), one key per component.
        private readonly ParamStg _state = new ParamStg(null);

        public MainWindow()
        {
            Title = "MenuSystem host";
            Width = 1280;
            Height = 800;
            var bottomBar = new BottomBar();
            DockPanel.SetDock(_topBar, Dock.Top);
            DockPanel.SetDock(bottomBar, Dock.Bottom);
            DockPanel.SetDock(_menuSystem, Dock.Right);
            var dockPanel = new DockPanel { LastChildFill = false };
            dockPanel.Children.Add(_topBar);
            dockPanel.Children.Add(bottomBar);
            dockPanel.Children.Add(_menuSystem);
            Content = dockPanel;

            IServiceProvider integrator = CreateServices();
            AddParameters();
            var locator = new ServiceLocator(integrator);

            var menuTree = new XmlDocument();
            menuTree.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MenuTree.xml"));

            _topBar.Load(menuTree.SelectSingleNode("MenuTree/TopBar"), locator);
            ((ITopBar) _topBar).ProductSubText = "Host example";
            int result;
            _topBar.LoadState_r(_state.OpenKey("TopBar"), 0, null, out result);
            bottomBar.Load(menuTree.SelectSingleNode("MenuTree/BottomBar"), locator);

            // Only the items whose useName is listed here are shown.
            var configuration = new HierarchicalParameterStg();
            configuration.SetValue("UseMenuItemNames", "Expert");
            IComponentRunControl menu = _menuSystem;
            menu.LoadConfiguration(configuration);
            menu.AcquireServices(integrator);
            _menuSystem.Load(menuTree.SelectSingleNode("MenuTree/MenuSystem"), locator);
            // There is no icon art, so the menu starts in text mode.
            new ParamStg(_state.OpenKey("MenuSystem")).SetBoolValue("UseIcon", false);
            _menuSystem.LoadState_r(_state.OpenKey("MenuSystem"), 0, null, out result);
            menu.Start();

            // The language manager calls its users only on a switch: this one gives every text and
            // tooltip its first value.
            _languageManager.Language = "English";
            // So does the skin manager: this one gives every value its skin's colours.
            _skinManager.Skin = "Day";
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            int result;
            _topBar.SaveState_r(_state.OpenKey("TopBar"), 0, null, out result);
            _menuSystem.SaveState_r(_state.OpenKey("MenuSystem"), 0, null, out result);
            base.OnClosing(e);
        }

        /// <summary>
        /// Every service the components locate, under the type they ask for.
        /// </summary>
        private IServiceProvider CreateServices()
        {
            var integrator = new ComponentIntegrator();
            integrator.AddService(typeof(IParameterServer), _parameterServer);
            integrator.AddService(typeof(IParameterServerDN), _parameterServer);
            integrator.AddService(typeof(ILanguageManager), _languageManager);
            integrator.AddService(typeof(ISkinManager), _skinManager);
            integrator.AddService(typeof(IDataSourceManager), new DataSourceManager());
            integrator.AddService(typeof(IHelpMgr), new HelpManager());
            integrator.AddService(typeof(IScreenCurtain), new ScreenCurtain());

            // The echo colours are entries 1 to 64 of the palette (COLORREF 0x00BBGGRR): blue to red.
            var palette = new PaletteManager();
            var colors = new int[256];
            for (var i = 0; i < 64; i++)
            {
                colors[i + 1] = ((255 - i * 4) << 16) | (i * 4);
            }
            palette.SetColorTable(colors);
            var globalDisplay = new GlobalDisplayCtrl();
            globalDisplay.AddUnit("Palette", palette);
            integrator.AddService(typeof(IGlobalDisplayCtrl), globalDisplay);

            var saAlarmAdapter = new SaAlarmAdapter();
            integrator.AddService(typeof(IProcessProxyManager), new ProcessProxyManager(saAlarmAdapter, new PositionObjectsAdapter()));
            integrator.AddService(typeof(IDepthAlarmProxy), new DepthAlarmProxy(saAlarmAdapter));

            EngineeringUnit.SetUnit("Depth", "m", 1.0);
            return integrator;
        }

        /// <summary>
        /// The parameters that MenuTree.xml names and those the bars follow, with their attributes.
        /// </summary>
        private void AddParameters()
        {
            // Top bar
            Add("Sounder/Depth", 123.4);
            Add("Navigation/Latitude", "58 58.30 N");
            Add("Navigation/Longitude", "005 43.20 E");
            Add("RecordingMgr/Recording", false);
            Add("RecordingMgr/EventAnnotation", false);
            Add("WindowManager/ActivePane", "Depth");

            // Bottom bar
            Add("WindowManager/ModeControl/SelectedMode", "Sounder", "ValueList", "Sounder;Sonar;Replay");
            Add("OperationControl/MainOperation", "Inactive");
            Add("TransceiverMgr/PingTime", DateTime.Now.ToFileTime() / 10000);
            Add("TransceiverMgr/Beamformer1/On", true);
            Add("TransceiverMgr/Beamformer2/On", false);
            Add("WindowManager/SaWorkspace", "All");

            // Menu
            Add("WindowManager/MenuShownRight", true);
            Add("WindowManager/MenuPinned", true);
            Add("Sounder/Range", 100.0, "Minimum", 5.0, "Maximum", 2000.0, "Step", 5.0, "UnitType", "Depth");
            Add("TransceiverMgr/Pulse", 0, "ValueList", "0|CW;1|FM", "Namespace", "Menu");
            Add("Display/ZoomMode", "Off", "ValueList", "Off|Off;Bottom|Bottom;Pelagic|Pelagic", "Namespace", "Menu");
            Add("Display/ZoomFactor", 2, "Minimum", 1, "Maximum", 8, "Step", 1);

            // The gain of the active view: the look-up cell of each view answers its gain parameter,
            // and apply-to-all writes every view in the list.
            Add("WindowManager/ActiveView", "Sounder1");
            Add("WindowManager/ViewList", "Sounder1,Sounder2");
            foreach (var view in new[] {"Sounder1", "Sounder2"})
            {
                Add("Views/" + view + "/Gain", 20.0, "Minimum", 0.0, "Maximum", 50.0,
                    "ValueList", "0|0 dB;10|10 dB;20|20 dB;30|30 dB;40|40 dB", "Namespace", "Menu");
                _parameterServer.AddLookUp("Local", "Views/" + view + "/LookUpPath", "Gain", "Views/" + view + "/Gain");
            }
            Add("Sounder/AutoGain", 0);
            Add("Sounder/GainReset", 0);
            Add("TransceiverMgr/PingMode", 0, "ValueList", "0|Maximum;1|Interval;2|Single", "Namespace", "Menu");
            Add("Sounder/ClearEchogram", 0);
            Add("Display/Threshold", -70, "Minimum", -100, "Maximum", 0, "Step", 1);
        }

        private void Add(string path, object value, params object[] attributes)
        {
            var attributeMap = new Dictionary<string, object>();
            for (var i = 0; i < attributes.Length; i += 2)
            {
                attributeMap[(string) attributes[i]] = attributes[i + 1];
            }
            _parameterServer.Add("Local", path, value, attributeMap);
        }
    }
}
