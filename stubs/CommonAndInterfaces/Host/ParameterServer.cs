// Stand-in for the host's parameter server (the real host service is not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Keeps parameter values and attributes in memory by data source and path.
    /// - Subscribe sends the subscriber the current value (ChangeType.Subscription) with all
    ///   attributes, when the parameter has a value.
    /// - Set stores the value, converted to the type of the value already there, and echoes it
    ///   (ChangeType.UpdateFromThisProcess) to every subscriber, the writer too.
    /// - PollValue answers (ChangeType.PollValue) to the asking proxy only, never inside the call:
    ///   the answer is posted to the caller's SynchronizationContext (the WPF Dispatcher on a UI
    ///   thread), or to the thread pool when the caller has none.
    /// - An attribute change (ParameterBase.SetAttribute_r or SetAttribute) raises
    ///   AttributeChangeEvent on every subscribed proxy and NotifyAttributeChanged on every
    ///   IParameterSubscriber2.
    /// - A path ending in "/LookUpPath" is a look-up cell: Set gives it a name, and PollValue
    ///   answers the parameter path registered for that name with AddLookUp, or "" if none is.
    /// - IParameterServerDN.Subscribe_r uses data source "Local" and calls the IParameterSubscriber2
    ///   with each attribute and then the value at once, and again on every change.
    /// The host and the tests fill it with Add and AddLookUp, and write as another process would
    /// with UpdateFromOtherProcess and SetAttribute.
    /// </summary>
    public class ParameterServer : IParameterServer, IParameterServerDN
    {
        private const string LookUpSuffix = "/LookUpPath";
        private const string LocalDataSource = "Local";

        /// <summary>One parameter of the server and everybody following it.</summary>
        private class ServerParameter : ParameterBase
        {
            public readonly List<ParameterProxy> Proxies = new List<ParameterProxy>();
            public readonly Dictionary<int, IParameterSubscriber2> Subscribers = new Dictionary<int, IParameterSubscriber2>();

            public ServerParameter(string path)
            {
                Name = path;
            }

            /// <summary>A written value takes the type of the value the parameter already has.</summary>
            protected override object ConvertValue(object value)
            {
                object current = ObjectValue;
                if (current == null || value == null || current.GetType() == value.GetType())
                {
                    return value;
                }
                return Convert.ChangeType(value, current.GetType(), CultureInfo.InvariantCulture);
            }
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Tuple<string, string>, ServerParameter> _parameters =
            new Dictionary<Tuple<string, string>, ServerParameter>();
        private readonly Dictionary<ParameterProxy, ServerParameter> _subscriptions =
            new Dictionary<ParameterProxy, ServerParameter>();
        private readonly Dictionary<Tuple<string, string>, string> _lookUpNames =
            new Dictionary<Tuple<string, string>, string>();
        private readonly Dictionary<Tuple<string, string, string>, string> _lookUpAnswers =
            new Dictionary<Tuple<string, string, string>, string>();
        private int _lastCookie;

        #region Feeding (host and tests)

        /// <summary>
        /// Puts a parameter into the server, or replaces the value of one that is there, and sets
        /// the given attributes (null for none). Present subscribers get the value as an update
        /// from another process.
        /// </summary>
        public void Add(string dataSource, string path, object value, IDictionary<string, object> attributes)
        {
            if (attributes != null)
            {
                foreach (KeyValuePair<string, object> attribute in attributes)
                {
                    SetAttribute(dataSource, path, attribute.Key, attribute.Value);
                }
            }
            UpdateFromOtherProcess(dataSource, path, value);
        }

        /// <summary>
        /// Registers the answer of a look-up cell: after name is set on lookUpPath (a path ending
        /// in "/LookUpPath"), PollValue on it answers parameterPath.
        /// </summary>
        public void AddLookUp(string dataSource, string lookUpPath, string name, string parameterPath)
        {
            lock (_lock)
            {
                _lookUpAnswers[Tuple.Create(dataSource, lookUpPath, name)] = parameterPath;
            }
        }

        /// <summary>Writes a value as another process would: every subscriber hears it.</summary>
        public void UpdateFromOtherProcess(string dataSource, string path, object value)
        {
            ServerParameter parameter = GetParameter(dataSource, path);
            parameter.SetObjectValue(value);
            Deliver(parameter, ParameterProxy.ChangeType.UpdateFromOtherProcess);
        }

        /// <summary>Changes an attribute as another process would: every subscriber hears it.</summary>
        public void SetAttribute(string dataSource, string path, string name, object value)
        {
            int status;
            string reason;
            GetParameter(dataSource, path).SetAttribute_r(name, value, out status, out reason);
        }

        #endregion

        #region IParameterServer

        public void Subscribe(ParameterProxy proxy)
        {
            ServerParameter parameter = GetParameter(proxy.DataSource, proxy.Path);
            lock (_lock)
            {
                ServerParameter old;
                if (_subscriptions.TryGetValue(proxy, out old))
                {
                    old.Proxies.Remove(proxy);
                }
                // The server holds the subscribed proxies, so a proxy nobody else keeps still hears.
                parameter.Proxies.Add(proxy);
                _subscriptions[proxy] = parameter;
            }
            if (parameter.ObjectValue != null)
            {
                proxy.RaiseValueChange(parameter.ObjectValue, ParameterProxy.ChangeType.Subscription, parameter);
            }
        }

        public void Unsubscribe(ParameterProxy proxy)
        {
            lock (_lock)
            {
                ServerParameter parameter;
                if (_subscriptions.TryGetValue(proxy, out parameter))
                {
                    parameter.Proxies.Remove(proxy);
                    _subscriptions.Remove(proxy);
                }
            }
        }

        public void Set(ParameterProxy proxy, object value)
        {
            if (IsLookUp(proxy.Path))
            {
                lock (_lock)
                {
                    _lookUpNames[Tuple.Create(proxy.DataSource, proxy.Path)] = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                return;
            }
            ServerParameter parameter = GetParameter(proxy.DataSource, proxy.Path);
            parameter.SetObjectValue(value);
            Deliver(parameter, ParameterProxy.ChangeType.UpdateFromThisProcess);
        }

        public void PollValue(ParameterProxy proxy)
        {
            string dataSource = proxy.DataSource;
            string path = proxy.Path;
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(state => AnswerPoll(proxy, dataSource, path), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => AnswerPoll(proxy, dataSource, path));
            }
        }

        #endregion

        #region IParameterServerDN

        public void Subscribe_r(string parameterName, IParameterSubscriber2 subscriber, ref int cookie, ref int result)
        {
            ServerParameter parameter = GetParameter(LocalDataSource, parameterName);
            lock (_lock)
            {
                cookie = ++_lastCookie;
                parameter.Subscribers[cookie] = subscriber;
            }
            result = 0;

            foreach (KeyValuePair<string, object> attribute in parameter.GetAttributes())
            {
                subscriber.NotifyAttributeChanged(cookie, attribute.Key, attribute.Value, parameter);
            }
            if (parameter.ObjectValue != null)
            {
                subscriber.NotifyValueChanged(cookie, parameter.ObjectValue, Now(), parameter);
            }
        }

        #endregion

        private static bool IsLookUp(string path)
        {
            return path != null && path.EndsWith(LookUpSuffix, StringComparison.Ordinal);
        }

        private static ulong Now()
        {
            return (ulong) DateTime.UtcNow.ToFileTimeUtc();
        }

        /// <summary>Finds the parameter, making an empty one when it is not there yet.</summary>
        private ServerParameter GetParameter(string dataSource, string path)
        {
            lock (_lock)
            {
                var key = Tuple.Create(dataSource, path);
                ServerParameter parameter;
                if (!_parameters.TryGetValue(key, out parameter))
                {
                    parameter = new ServerParameter(path);
                    parameter.AttributeChanged += OnAttributeChanged;
                    _parameters.Add(key, parameter);
                }
                return parameter;
            }
        }

        private void AnswerPoll(ParameterProxy proxy, string dataSource, string path)
        {
            if (IsLookUp(path))
            {
                string answer;
                lock (_lock)
                {
                    string name;
                    if (!_lookUpNames.TryGetValue(Tuple.Create(dataSource, path), out name) ||
                        !_lookUpAnswers.TryGetValue(Tuple.Create(dataSource, path, name), out answer))
                    {
                        answer = "";
                    }
                }
                proxy.RaiseValueChange(answer, ParameterProxy.ChangeType.PollValue, null);
                return;
            }
            ServerParameter parameter = GetParameter(dataSource, path);
            proxy.RaiseValueChange(parameter.ObjectValue, ParameterProxy.ChangeType.PollValue, parameter);
        }

        /// <summary>Sends the parameter's value to every subscriber.</summary>
        private void Deliver(ServerParameter parameter, ParameterProxy.ChangeType changeType)
        {
            object value = parameter.ObjectValue;
            Notify(parameter, proxy => proxy.RaiseValueChange(value, changeType, parameter),
                   (cookie, subscriber) => subscriber.NotifyValueChanged(cookie, value, Now(), parameter));
        }

        private void OnAttributeChanged(ParameterBase parameter, string name, object value)
        {
            Notify((ServerParameter) parameter, proxy => proxy.RaiseAttributeChange(name, value),
                   (cookie, subscriber) => subscriber.NotifyAttributeChanged(cookie, name, value, parameter));
        }

        /// <summary>Tells everybody following the parameter, outside the lock.</summary>
        private void Notify(ServerParameter parameter, Action<ParameterProxy> tellProxy,
                            Action<int, IParameterSubscriber2> tellSubscriber)
        {
            List<ParameterProxy> proxies;
            List<KeyValuePair<int, IParameterSubscriber2>> subscribers;
            lock (_lock)
            {
                proxies = new List<ParameterProxy>(parameter.Proxies);
                subscribers = new List<KeyValuePair<int, IParameterSubscriber2>>(parameter.Subscribers);
            }
            foreach (ParameterProxy proxy in proxies)
            {
                tellProxy(proxy);
            }
            foreach (KeyValuePair<int, IParameterSubscriber2> subscriber in subscribers)
            {
                tellSubscriber(subscriber.Key, subscriber.Value);
            }
        }
    }
}
