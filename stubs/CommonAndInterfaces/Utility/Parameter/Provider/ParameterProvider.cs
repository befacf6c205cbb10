// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter provider (the real library is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    /// <summary>
    /// Holds a component's own parameters by name and serves them through the IParameterProviderDN
    /// calls. A write from outside (SetParameter_r) raises ParameterChanged with the name;
    /// subscribers that are IParameterSubscriber2 hear every value and attribute change.
    /// </summary>
    public class ParameterProvider : IParameterProviderDN
    {
        private const int Ok = 0;
        private const int Failed = unchecked((int) 0x80004005);
        private const int NotImplemented = unchecked((int) 0x80004001);

        private class Subscription
        {
            public string Name;
            public object Callback;
        }

        private readonly List<ParameterBase> _parameters = new List<ParameterBase>();
        private readonly Dictionary<int, Subscription> _subscriptions = new Dictionary<int, Subscription>();
        private int _nextParameter;
        private int _lastCookie;
        private string _errorInformation = "";

        public event ParameterChangedEventHandler ParameterChanged;

        public void Add(ParameterBase parameter)
        {
            _parameters.Add(parameter);
            parameter.ValueChanged += OnValueChanged;
            parameter.AttributeChanged += OnAttributeChanged;
        }

        private ParameterBase Find(string parameterName, out int result)
        {
            ParameterBase parameter = _parameters.Find(p => p.Name == parameterName);
            result = parameter != null ? Ok : Failed;
            if (parameter == null)
            {
                _errorInformation = "No parameter " + parameterName;
            }
            return parameter;
        }

        private List<KeyValuePair<int, IParameterSubscriber2>> SubscribersOf(string parameterName)
        {
            var subscribers = new List<KeyValuePair<int, IParameterSubscriber2>>();
            lock (_subscriptions)
            {
                foreach (KeyValuePair<int, Subscription> subscription in _subscriptions)
                {
                    var subscriber = subscription.Value.Callback as IParameterSubscriber2;
                    if (subscription.Value.Name == parameterName && subscriber != null)
                    {
                        subscribers.Add(new KeyValuePair<int, IParameterSubscriber2>(subscription.Key, subscriber));
                    }
                }
            }
            return subscribers;
        }

        private void OnValueChanged(ParameterBase parameter)
        {
            foreach (KeyValuePair<int, IParameterSubscriber2> subscriber in SubscribersOf(parameter.Name))
            {
                subscriber.Value.NotifyValueChanged(subscriber.Key, parameter.ObjectValue,
                                                    (ulong) DateTime.UtcNow.ToFileTimeUtc(), parameter);
            }
        }

        private void OnAttributeChanged(ParameterBase parameter, string attributeName, object attributeValue)
        {
            foreach (KeyValuePair<int, IParameterSubscriber2> subscriber in SubscribersOf(parameter.Name))
            {
                subscriber.Value.NotifyAttributeChanged(subscriber.Key, attributeName, attributeValue, parameter);
            }
        }

        #region IParameterProviderDN

        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            lock (_subscriptions)
            {
                result = _subscriptions.Remove(cookie) ? Ok : Failed;
            }
        }

        /// <summary>The enumerator gives the parameter names.</summary>
        public void EnumParameters_r(out object enumerator, out int result)
        {
            enumerator = _parameters.ConvertAll(p => p.Name).GetEnumerator();
            result = Ok;
        }

        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            parameter = Find(parameterName, out result);
        }

        public void GetErrorInformation(out string info)
        {
            info = _errorInformation;
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            _nextParameter = 0;
            GetNextParameter_r(out parameterName, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            if (_nextParameter < _parameters.Count)
            {
                parameterName = _parameters[_nextParameter++].Name;
                result = Ok;
            }
            else
            {
                parameterName = null;
                result = Failed;
            }
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            attribute = null;
            ParameterBase parameter = Find(parameterName, out result);
            if (parameter != null)
            {
                string reason;
                parameter.GetAttribute_r(attributeName, out attribute, out result, out reason);
                _errorInformation = reason;
            }
        }

        /// <summary>No history is kept: the current value is given for any time.</summary>
        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            count = _parameters.Count;
            result = Ok;
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            ParameterBase parameter = Find(parameterName, out result);
            parameterValue = parameter != null ? parameter.ObjectValue : null;
        }

        /// <summary>Not supported by this stand-in; result tells so.</summary>
        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            _errorInformation = "SerializeParameterInfo_r is not supported";
            result = NotImplemented;
        }

        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            ParameterBase parameter = Find(parameterName, out result);
            if (parameter != null)
            {
                string reason;
                parameter.SetAttribute_r(attributeName, attributeValue, out result, out reason);
            }
        }

        /// <summary>No history is kept: the value is set as now.</summary>
        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            SetParameter_r(parameterName, parameterValue, out result);
        }

        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            ParameterBase parameter = Find(parameterName, out result);
            if (parameter == null)
            {
                return;
            }
            try
            {
                parameter.SetObjectValue(parameterValue);
            }
            catch (Exception e)
            {
                _errorInformation = e.Message;
                result = Failed;
                return;
            }
            ParameterChanged?.Invoke(this, new ParameterChangedEventArgs(parameterName));
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            lock (_subscriptions)
            {
                cookie = ++_lastCookie;
            }
            SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
            GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            if (Find(parameterName, out result) == null)
            {
                return;
            }
            lock (_subscriptions)
            {
                _subscriptions[cookie] = new Subscription {Name = parameterName, Callback = notificationCallback};
            }
        }

        #endregion
    }
}
