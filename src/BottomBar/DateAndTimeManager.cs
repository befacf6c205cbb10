/*
 * Supplies the bottom bar's date and time text and its tooltip. While the main operation is
 * inactive, a one-second dispatcher timer shows the wall clock. The Normal and Replay operations
 * stop the timer and leave updates to the TransceiverMgr/PingTime parameter, each mode adding its
 * own prefix and tooltip label. Both parameters are subscribed through a proxy set under a server
 * application prefix, which is replaced and resubscribed when the active data source changes.
 * Listeners on OnDateAndTimeChanged read DateAndTime and ToolTipText after each change.
 */
using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.MenuManagement.Properties;

namespace Lornevia.MenuManagement.BottomBar
{
    public class DateAndTimeManager : IDataSourceObserver
    {
        public delegate void DateAndTimeChanged(object sender, EventArgs e);

        private enum Operation
        {
            Inactive, Normal, Replay
        }

        private readonly DispatcherTimer _dateAndTimeTimer = new DispatcherTimer();
        private ParameterProxySet _paramSet;
        private readonly ParameterProxy _parameterPingTime = new ParameterProxy();
        private readonly StringParameterProxy _parameterOperation = new StringParameterProxy();
        /// <summary>
        /// Starts as Inactive, the enum's first member, so the timer path applies until the
        /// operation parameter reports otherwise.
        /// </summary>
        private Operation _operation;

        /// <summary>
        /// Prefix for the parameter subscriptions; NotifyActiveSourceChanged replaces it.
        /// </summary>
        private string _serverApplicationPrefix = "Local";

        private string _toolTipTime = Resources.ToolTipTime;
        private string _toolTipPingTime = Resources.ToolTipPingTime;
        private string _toolTipReplayTime = Resources.ToolTipReplayTime;

        public DateAndTimeManager(IServiceLocator locator)
        {
            // Placeholder in the general date/time format; no listener is attached yet, and the
            // first timer tick replaces it.
            DateAndTime = DateTime.Now.ToLocalTime().ToString("G");
            UseUTC = false;

            // A DispatcherTimer ticks on the dispatcher thread that created it, so these updates
            // and the change event run on that thread.
            _dateAndTimeTimer.Interval = new TimeSpan(0, 0, 1);
            _dateAndTimeTimer.Tick += DateAndTimeTimerTick;
            _dateAndTimeTimer.Start();

            IDataSourceManager dataSourceManager =
                locator.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
            if (dataSourceManager != null)
            {
                dataSourceManager.AddDataSourceObserver(this);
            }

            // If the parameter server is missing or fails, InitializeParameters logs the error and
            // does not rethrow it, leaving only the timer-driven clock.
            InitializeParameters(locator.LocateService(typeof(IParameterServer)) as IParameterServer);
        }

        public void LanguageChanged()
        {
            // Rereads the three labels from Resources; the displayed tooltip changes only at the
            // next UpdateTime.
            _toolTipTime = Resources.ToolTipTime;
            _toolTipPingTime = Resources.ToolTipPingTime;
            _toolTipReplayTime = Resources.ToolTipReplayTime;
        }

        private void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                _paramSet = new ParameterProxySet(parameterServer);
                // main parameters
                _paramSet.Add(_parameterPingTime.Initialize("TransceiverMgr/PingTime"));
                _paramSet.Add(((ParameterProxy) _parameterOperation).Initialize("OperationControl/MainOperation"));

                // events
                _parameterPingTime.ValueChangeEvent += ParameterPingTimeValueChangeEvent;
                ((ParameterProxy) _parameterOperation).ValueChangeEvent += ParameterOperationValueChangeEvent;

                // Subscribes under the current prefix, which is "Local" until a data source
                // change.
                _paramSet.Subscribe(_serverApplicationPrefix);
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Failed in MenuManager.InitializeParameters: " + ex);
            }
        }

        public event DateAndTimeChanged OnDateAndTimeChanged;
        public bool UseUTC { get; set; }

        /// <summary>
        /// Date and time strings follow the current culture. Only the DateAndTime setter raises
        /// OnDateAndTimeChanged; assigning ToolTipText raises nothing, so it is set first.
        /// </summary>
        private void UpdateTime(DateTime dateTime)
        {
            // Example: in Normal mode at 14:05:09.25 with UseUTC set, DateAndTime becomes "P: "
            // plus the short date, three spaces and 14:05:09. The tooltip shows the ping label,
            // the date as day, abbreviated month and year, then 14:05:09.25 and " (UTC)".
            string zone = UseUTC ? " (UTC)" : "";
            string time = dateTime.ToShortDateString() + dateTime.ToString("   HH:mm:ss");
            switch (_operation)
            {
                case Operation.Inactive:
                    ToolTipText = _toolTipTime + ": " + dateTime.ToString("d MMM yyyy") + "   " +
                                  dateTime.ToLongTimeString() + zone;
                    DateAndTime = time;
                    break;
                case Operation.Normal:
                    ToolTipText = _toolTipPingTime + ": " + dateTime.ToString("d MMM yyyy") + "   " +
                                  dateTime.ToString("HH:mm:ss.ff") + zone;
                    DateAndTime = "P: " + time;
                    break;
                case Operation.Replay:
                    ToolTipText = _toolTipReplayTime + ": " + dateTime.ToString("d MMM yyyy") + "   " +
                                  dateTime.ToString("HH:mm:ss.ff") + zone;
                    DateAndTime = "R: " + time;
                    break;
            }
        }

        private void ParameterPingTimeValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;

            // The value is treated as milliseconds of Windows file time. Multiplying by 10000
            // gives 100-nanosecond units, so 1000 becomes 10,000,000, which is one second. UseUTC,
            // read as each value arrives, chooses local or UTC conversion. This update runs in
            // every mode, including Inactive.
            long fileTime = (long) Convert.ToUInt64(args.parameterValue) * 10000;
            UpdateTime(UseUTC ? DateTime.FromFileTimeUtc(fileTime) : DateTime.FromFileTime(fileTime));
        }

        private void ParameterOperationValueChangeEvent(object sender, ParameterProxy.ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
                return;

            // Strings other than the three mode names leave both the mode and the timer unchanged.
            switch (args.parameterValue.ToString())
            {
                case "Inactive":
                    _operation = Operation.Inactive;
                    _dateAndTimeTimer.Start();
                    break;
                case "Normal":
                    _operation = Operation.Normal;
                    _dateAndTimeTimer.Stop();
                    // Shows the current clock at once, so the Normal prefix appears before the
                    // first ping time arrives.
                    UpdateTime(UseUTC ? DateTime.Now.ToUniversalTime() : DateTime.Now);
                    // Just to get something!
                    break;
                case "Replay":
                    _operation = Operation.Replay;
                    _dateAndTimeTimer.Stop();
                    // Only the date text is replaced; the tooltip keeps whatever the last update
                    // set.
                    DateAndTime = "R: -.-.----  --:--:--";
                    break;
                default:
                    break;
            }
        }

        private void DateAndTimeTimerTick(object sender, EventArgs e)
        {
            UpdateTime(UseUTC ? DateTime.Now.ToUniversalTime() : DateTime.Now);
        }

        /// <summary>
        /// Only UpdateTime assigns this within the class, and assigning it raises no event.
        /// </summary>
        public string ToolTipText { get; set; }

        private string _dateAndTime = "";
        public string DateAndTime
        {
            get { return _dateAndTime; }

            private set
            {
                _dateAndTime = value;

                if (OnDateAndTimeChanged != null)
                {
                    // The event carries null arguments, so listeners read the new text from the
                    // properties.
                    OnDateAndTimeChanged(this, null);
                }
            }
        }

        #region Implementation of IDataSourceObserver

        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // The prefix is stored first so the new subscription uses it; the current mode and
            // timer state are not reset.
            _serverApplicationPrefix = bstrServerApplication;

            _paramSet.Unsubscribe();
            _paramSet.Subscribe(_serverApplicationPrefix);
        }

        #endregion
    }
}
