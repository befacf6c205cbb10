/*
 * Tests menu parameters built by ParameterHelperMethods.MakeParameter from a Parameter XML node.
 * The ParameterServer and LanguageManager reach the parameter through a ServiceLocator. Each
 * parameter reports its display state to User, which keeps only the latest sender and event args,
 * so asserts read the state left by the last change. Values are seeded with _server.Add, changed
 * through the parameter or UpdateFromOtherProcess, and read back through Read's own proxy. Posts
 * queues synchronization-context posts so the active-source test can run them at a chosen point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.Host;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.MenuManagement;
using Lornevia.MenuManagement.Menu;
using Lornevia.MenuManagement.MenuParameters;
using Xunit;

namespace MenuSystem.Tests
{
    /// <summary>
    /// Menu parameters on the stand-in parameter server, through ParameterHelperMethods.MakeParameter.
    /// </summary>
    public class ParameterTests
    {
        private class User : IParameterUser
        {
            /// <summary>
            /// Both fields are overwritten on every change, so they reflect only the most recent
            /// notification.
            /// </summary>
            public object Sender;
            public ButtonParameterEventArgs Last;

            public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
            {
                Sender = sender;
                Last = e;
            }
        }

        /// <summary>
        /// xUnit creates a fresh instance per test, so each test has its own server, user and
        /// language manager.
        /// </summary>
        private readonly ParameterServer _server = new ParameterServer();
        private readonly User _user = new User();
        private readonly LanguageManager _languageManager = new LanguageManager();

        private IServiceLocator Locator()
        {
            var services = new ServiceContainer();
            services.AddService(typeof(IParameterServer), _server);
            services.AddService(typeof(ILanguageManager), _languageManager);
            return new ServiceLocator(services);
        }

        private static XmlNode Node(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        /// <summary>
        /// The XML is parsed twice: once to take the name attribute and seed the server under
        /// "Local", and once for MakeParameter. The seed must exist before the parameter is made.
        /// attributes may be null, as several tests pass.
        /// </summary>
        private IDisplayButtonParameter Make(string xml, object value, Dictionary<string, object> attributes)
        {
            _server.Add("Local", Node(xml).Attributes["name"].Value, value, attributes);
            return ParameterHelperMethods.MakeParameter(_user, Node(xml), Locator());
        }

        /// <summary>
        /// Reads through a separate proxy rather than the parameter under test, so asserts see what
        /// the server stores and not the parameter's own view.
        /// </summary>
        private int Read(string path)
        {
            var proxy = new IntParameterProxy { DataSource = "Local", Server = _server };
            proxy.Initialize(path);
            proxy.Subscribe();
            proxy.Unsubscribe();
            return proxy.GetValue();
        }

        /// <summary>Holds the server's poll answers, as a UI dispatcher would, until Run.</summary>
        private class Posts : SynchronizationContext
        {
            private readonly Queue<Action> _posts = new Queue<Action>();

            /// <summary>
            /// Post only queues the callback. Nothing runs until Run, so the test decides when the
            /// server's answers are applied.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                _posts.Enqueue(() => callback(state));
            }

            public void Run()
            {
                // Count is checked on every pass, so callbacks posted while Run is executing are
                // run in the same call.
                while (_posts.Count > 0)
                    _posts.Dequeue()();
            }
        }

        [Fact]
        public void ValueIsShownWithUnitFormatAndListText()
        {
            // With factor 100, the server value 0.015 becomes 1.5 for display. Format "0.0" then
            // gives "1.5", and the unit text is "cm".
            EngineeringUnit.SetUnit("TestLength", "cm", 100);
            Make("<Parameter type='double' location='Local' name='Draught' format='0.0' unitType='TestLength'/>", 0.015, null);
            Assert.Equal("1.5", _user.Last.Value);
            Assert.Equal("cm", _user.Last.Unit);

            // ValueList entries are "value|text" pairs separated by ";", so the stored 2 is shown
            // as "High".
            Make("<Parameter type='int' location='Local' name='Power'/>", 2,
                 new Dictionary<string, object> { { "ValueList", "0|Off;1|Low;2|High" } });
            Assert.Equal("High", _user.Last.Value);
        }

        [Fact]
        public void AcceleratedStepStopsAtTheLimit()
        {
            var attributes = new Dictionary<string, object> { { "Step", 1 }, { "Minimum", 0 }, { "Maximum", 10 } };
            // stepFactor "2;5" scales Step for the accelerated levels. Acc1 moves by 2 and Acc2 by
            // 5, as the values below show.
            var parameter = Make("<Parameter type='int' location='Local' name='Gain'><Accelerate stepFactor='2;5'/></Parameter>", 4, attributes);

            // Acc2 adds 5: 4 becomes 9.
            parameter.Increment(Accelerate.Acc2);
            Assert.Equal(9, Read("Gain"));
            // 9 + 5 = 14 is clamped to the Maximum of 10, and the user is told MaxValue.
            parameter.Increment(Accelerate.Acc2);
            Assert.Equal(10, Read("Gain"));
            Assert.Equal(PlusMinusState.MaxValue, _user.Last.PlusMinus);
            // Acc1 subtracts 2: 10 becomes 8.
            parameter.Decrement(Accelerate.Acc1);
            Assert.Equal(8, Read("Gain"));
        }

        [Fact]
        public void FreeRunningStepRefreshesItsOwnDisplay()
        {
            var attributes = new Dictionary<string, object> { { "Step", 1 } };
            // With a FreeRun Accelerate the parameter updates its user's display itself after
            // stepping, so Last.Value is "5" right after 4 becomes 5.
            var parameter = Make("<Parameter type='int' location='Local' name='Range'><Accelerate type='FreeRun'/></Parameter>", 4, attributes);

            parameter.Increment(Accelerate.Yes);
            Assert.Equal(5, Read("Range"));
            Assert.Equal("5", _user.Last.Value);
        }

        [Fact]
        public void ListEntryIsSelected()
        {
            var parameter = Make("<Parameter type='int' location='Local' name='Mode' list='true'/>", 0,
                                 new Dictionary<string, object> { { "ValueList", "0|Off;1|Low;2|High" } });

            // Selecting entry 2 writes 2 to the server and reports index 2 and text "High". It
            // also reports MaxValue, since 2 is the last entry.
            new ListData(parameter, 2).DoSelection();

            Assert.Equal(2, Read("Mode"));
            Assert.Equal(2, _user.Last.SelectedIndex);
            Assert.Equal("High", _user.Last.Value);
            Assert.Equal(PlusMinusState.MaxValue, _user.Last.PlusMinus);
        }

        [Fact]
        public void LanguageSwitchTranslatesTheListAndKeepsTheSelection()
        {
            // Texts are keyed by language, namespace and key. The list's "Menu" Namespace makes
            // "Low" and "High" look up these entries.
            _languageManager.AddText("English", "Menu", "Low", "Low power");
            _languageManager.AddText("English", "Menu", "High", "High power");
            _languageManager.AddText("Norsk", "Menu", "Low", "Lav effekt");
            _languageManager.AddText("Norsk", "Menu", "High", "Høy effekt");
            var parameter = Make("<Parameter type='int' location='Local' name='Power' list='true'/>", 1,
                                 new Dictionary<string, object> { { "Namespace", "Menu" }, { "ValueList", "0|Low;1|High" } });

            _languageManager.Language = "English";
            Assert.Equal(new[] { "Low power", "High power" }, parameter.ParameterList.Select(entry => entry.TheValue));
            // Switching language retranslates the list in place. The selected index and the stored
            // value stay at 1.
            _languageManager.Language = "Norsk";
            Assert.Equal(new[] { "Lav effekt", "Høy effekt" }, parameter.ParameterList.Select(entry => entry.TheValue));
            Assert.Equal(1, parameter.ParameterList.SelectedIndex);
            Assert.Equal(1, Read("Power"));
        }

        [Fact]
        public void ApplyToAllWritesToEveryLookedUpPath()
        {
            // "Active" names the current source and "Sources" lists all of them. Each source gets
            // its own Gain under Ping, and a look-up entry that maps "Gain" to that path.
            _server.Add("Local", "Active", "A", null);
            _server.Add("Local", "Sources", "A,B", null);
            foreach (var source in new[] { "A", "B" })
            {
                _server.Add("Local", "Ping/" + source + "/Gain", 1, new Dictionary<string, object> { { "Step", 1 } });
                _server.AddLookUp("Local", "Ping/" + source + "/LookUpPath", "Gain", "Ping/" + source + "/Gain");
            }
            var previous = SynchronizationContext.Current;
            var posts = new Posts();
            // Posts is installed only while the parameter is made. The server's answers are run
            // after MakeParameter returns, and the previous context is then restored so later code
            // on this thread does not post into the queue.
            SynchronizationContext.SetSynchronizationContext(posts);
            var parameter = ParameterHelperMethods.MakeParameter(_user,
                Node("<Parameter type='int' location='Local' name='Gain'><ActiveSource parameter='Active' rootPath='Ping' sourceList='Sources'/></Parameter>"),
                Locator());
            posts.Run();
            SynchronizationContext.SetSynchronizationContext(previous);
            // Active is "A", so the value is read from Ping/A/Gain.
            Assert.Equal("1", parameter.Value);
            Assert.Equal(2, ((IButtonParameterDebug) parameter).ApplyToAllPaths.Count);

            // With ApplyToAll on, one step is written to every looked-up path, so both gains go
            // from 1 to 2.
            parameter.ApplyToAll = true;
            parameter.Increment(Accelerate.No);

            Assert.Equal(2, Read("Ping/A/Gain"));
            Assert.Equal(2, Read("Ping/B/Gain"));
        }

        [Fact]
        public void EnableParameterDisablesItsUser()
        {
            _server.Add("Local", "Allowed", 1, null);
            // An enable parameter reports through the same user, with an IEnableParameter as
            // sender. A stored 1 means enabled.
            ParameterHelperMethods.SubscribeToEnableParameters(_user,
                Node("<MenuItem><EnableParameter type='bool' location='Local' name='Allowed'/></MenuItem>"), Locator());
            Assert.True(_user.Last.Enabled);
            Assert.IsAssignableFrom<IEnableParameter>(_user.Sender);
            Assert.Equal(100, _user.Last.SelectedIndex);

            // A change from another process to 0 disables the user without any call on the
            // parameter.
            _server.UpdateFromOtherProcess("Local", "Allowed", 0);
            Assert.False(_user.Last.Enabled);
        }

        [Fact]
        public void RulesOfTheDisplayParameters()
        {
            // Plus/minus states at and between the limits (server units), and of a bool.
            Make("<Parameter type='double' location='Local' name='Scale' multiplyFactor='10'/>", 0.0,
                 new Dictionary<string, object> { { "Minimum", 0.0 }, { "Maximum", 1.0 } });
            Assert.Equal(PlusMinusState.MinValue, _user.Last.PlusMinus);
            _server.UpdateFromOtherProcess("Local", "Scale", 0.5);
            Assert.Equal(PlusMinusState.Normal, _user.Last.PlusMinus);
            _server.UpdateFromOtherProcess("Local", "Scale", 1.0);
            Assert.Equal(PlusMinusState.MaxValue, _user.Last.PlusMinus);
            Assert.Equal("10", _user.Last.Value);

            // A bool parameter uses LeftDown for 0 and RightDown for 1, and Increment moves 0 to
            // 1.
            var flag = Make("<Parameter type='bool' location='Local' name='Flag'/>", 0, null);
            Assert.Equal(PlusMinusState.LeftDown, _user.Last.PlusMinus);
            flag.Increment(Accelerate.No);
            Assert.Equal(1, Read("Flag"));
            Assert.Equal(PlusMinusState.RightDown, _user.Last.PlusMinus);

            // An edit in display units is written back in server units.
            EngineeringUnit.SetUnit("TestTime", "ms", 1000);
            var delay = Make("<Parameter type='double' location='Local' name='Delay' unitType='TestTime'/>", 0.5, null);
            delay.DisplayValueWithoutUnit = "250";
            Assert.Equal("250", _user.Last.Value);
            Assert.Equal(0.25, double.Parse(delay.Value));
        }
    }
}
