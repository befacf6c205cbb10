/*
 * Checks the bottom bar's time text and tooltip by building a DateAndTimeManager over a
 * ParameterServer and a DataSourceManager put in a service container. Each time
 * OnDateAndTimeChanged fires, the manager's DateAndTime and ToolTipText are copied into fields.
 * The clock test pumps the dispatcher until the manager's own tick raises the event. The ping
 * tests push values with UpdateFromOtherProcess and assert on the fields straight afterwards, so
 * they rely on the event having fired by then. Each test runs under the invariant culture so that
 * dates format and parse the same on any machine.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Threading;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.Host;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.BottomBar;
using Xunit;

namespace MenuSystem.Tests
{
    /// <summary>
    /// The bottom bar's time text and tooltip, read as BottomBarData reads them: when
    /// DateAndTimeManager raises OnDateAndTimeChanged. BottomBarData itself holds WPF types and
    /// cannot be loaded under Mono.
    /// </summary>
    public class BottomBarTests
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // 4 Mar 2026 05:06:07.890 UTC as the server's ping time in milliseconds.
        private static readonly DateTime PingTime = new DateTime(2026, 3, 4, 5, 6, 7, 890, DateTimeKind.Utc);
        /// <summary>
        /// ToFileTimeUtc counts 100-nanosecond intervals, so dividing by 10000 gives whole
        /// milliseconds on the file-time epoch. The .890 survives because 890 ms is exactly
        /// 8,900,000 intervals.
        /// </summary>
        private static readonly ulong PingTimeMs = (ulong) (PingTime.ToFileTimeUtc() / 10000);

        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test starts with an
        /// empty server and data source manager.
        /// </summary>
        private readonly ParameterServer _server = new ParameterServer();
        private readonly DataSourceManager _dataSourceManager = new DataSourceManager();
        /// <summary>
        /// These hold the last values the change handler saw and stay null until the event first
        /// fires.
        /// </summary>
        private string _text;
        private string _toolTip;

        /// <summary>
        /// Both services are registered before the manager is constructed with the locator. The
        /// capturing handler is attached here, ahead of any handler a test adds, so it runs first.
        /// </summary>
        private DateAndTimeManager Create(bool useUtc)
        {
            var services = new ServiceContainer();
            services.AddService(typeof(IParameterServer), _server);
            services.AddService(typeof(IDataSourceManager), _dataSourceManager);
            var manager = new DateAndTimeManager(new ServiceLocator(services));
            manager.UseUTC = useUtc;
            manager.OnDateAndTimeChanged += (sender, e) =>
                                            {
                                                _text = manager.DateAndTime;
                                                _toolTip = manager.ToolTipText;
                                            };
            return manager;
        }

        /// <summary>
        /// The previous culture is restored in finally, so a failing assert does not leave the
        /// invariant culture on the thread for later tests.
        /// </summary>
        private static void InInvariantCulture(Action test)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = Invariant;
            try
            {
                test();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ClockTickShowsUtcTimeWithTheSameTimeInItsTooltip()
        {
            InInvariantCulture(() =>
            {
                DateAndTimeManager manager = Create(true);
                var frame = new DispatcherFrame();
                // Multicast handlers run in subscription order, so _text and _toolTip are already
                // set when this handler ends the frame.
                manager.OnDateAndTimeChanged += (sender, e) => frame.Continue = false;
                // If no change comes, this timer ends the frame after 5 seconds so the test cannot
                // hang. The parse below then fails on a null _text.
                var guard = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
                guard.Tick += (sender, e) => frame.Continue = false;
                guard.Start();
                Dispatcher.PushFrame(frame);
                guard.Stop();

                // The bar puts three spaces between date and time and shows no fraction.
                DateTime shown = DateTime.ParseExact(_text, "MM/dd/yyyy   HH:mm:ss", Invariant);
                // The shown time is cut to whole seconds and is read after the tick, so it may lag
                // UtcNow by up to about 3 seconds. The -1 lower bound allows a small skew the
                // other way.
                Assert.InRange((DateTime.UtcNow - shown).TotalSeconds, -1, 3);
                Assert.Equal("Current time: " + shown.ToString("d MMM yyyy   HH:mm:ss", Invariant) + " (UTC)", _toolTip);
            });
        }

        [Theory]
        [InlineData("Normal", false, "P: ", "Time since ping")]
        [InlineData("Replay", true, "R: ", "Time since replay start")]
        public void PingTimeIsShownWithItsModePrefixAndCaption(string operation, bool useUtc, string prefix, string caption)
        {
            InInvariantCulture(() =>
            {
                Create(useUtc);
                _server.UpdateFromOtherProcess("Local", "OperationControl/MainOperation", operation);
                _server.UpdateFromOtherProcess("Local", "TransceiverMgr/PingTime", PingTimeMs);

                // In local mode the ping time is converted to local time and the tooltip has no "
                // (UTC)" suffix.
                DateTime shown = useUtc ? PingTime : PingTime.ToLocalTime();
                string zone = useUtc ? " (UTC)" : "";
                Assert.Equal(prefix + shown.ToString("MM/dd/yyyy   HH:mm:ss", Invariant), _text);
                // The tooltip adds hundredths, so for PingTime it ends in "05:06:07.89". The bar
                // text stops at seconds.
                Assert.Equal(caption + ": " + shown.ToString("d MMM yyyy   HH:mm:ss.ff", Invariant) + zone, _toolTip);
            });
        }

        [Fact]
        public void PingTimeFollowsTheActiveDataSource()
        {
            InInvariantCulture(() =>
            {
                Create(true);
                // The operation is set on "Remote" before Remote becomes the active source. The
                // ping is then written only under "Remote", so the text can only come from that
                // source.
                _server.UpdateFromOtherProcess("Remote", "OperationControl/MainOperation", "Normal");
                _dataSourceManager.ActiveSource = "Remote";
                _server.UpdateFromOtherProcess("Remote", "TransceiverMgr/PingTime", PingTimeMs);

                // The 890 ms are dropped and no " (UTC)" appears in the bar text, only in the
                // tooltip.
                Assert.Equal("P: 03/04/2026   05:06:07", _text);
            });
        }
    }
}
