// Stand-in for the maker's Lornevia.CommonAndInterfaces parameter proxy (the real library is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// Reads, writes and follows one parameter of the server. Every call goes to Server with this
    /// proxy's DataSource and Path; the server raises the events back through it.
    /// </summary>
    public class ParameterProxy : IParameterProxy
    {
        /// <summary>Why a value event was raised.</summary>
        public enum ChangeType
        {
            UpdateFromOtherProcess,
            UpdateFromThisProcess,
            Subscription,
            PollValue,
            events
        }

        /// <summary>A name and value pair of a parameter's attributes.</summary>
        public class ParameterAttribute
        {
            public ParameterAttribute(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }

            public object Value { get; private set; }
        }

        public class ValueChangeEventArgs : EventArgs
        {
            public readonly object parameterValue;
            public readonly ChangeType changeType;
            public readonly object parameterObject;

            public ValueChangeEventArgs(object parameterValue, ChangeType changeType, object parameterObject,
                                        IEnumerable<ParameterAttribute> attributes)
            {
                this.parameterValue = parameterValue;
                this.changeType = changeType;
                this.parameterObject = parameterObject;
                Attributes = attributes;
            }

            /// <summary>Every attribute the parameter has; never null.</summary>
            public IEnumerable<ParameterAttribute> Attributes { get; private set; }
        }

        public class AttributeChangeEventArgs : EventArgs
        {
            public readonly string attributeName;
            public readonly object attributeValue;

            public AttributeChangeEventArgs(string attributeName, object attributeValue)
            {
                this.attributeName = attributeName;
                this.attributeValue = attributeValue;
            }
        }

        private object _value;
        private bool _subscribed;

        public ParameterProxy()
        {
        }

        public ParameterProxy(string path)
        {
            Path = path;
        }

        public event EventHandler<ValueChangeEventArgs> ValueChangeEvent;

        public event EventHandler<AttributeChangeEventArgs> AttributeChangeEvent;

        public string Path { get; set; }

        public string DataSource { get; set; }

        public IParameterServer Server { get; set; }

        /// <summary>The value of the last event this proxy received.</summary>
        protected object CurrentValue
        {
            get { return _value; }
        }

        public IParameterProxy Initialize(string path)
        {
            Path = path;
            return this;
        }

        public void Subscribe()
        {
            _subscribed = true;
            Server.Subscribe(this);
        }

        public void Unsubscribe()
        {
            if (_subscribed)
            {
                _subscribed = false;
                Server.Unsubscribe(this);
            }
        }

        public bool IsValid()
        {
            return _subscribed;
        }

        public void Set(object value)
        {
            Server.Set(this, value);
        }

        public void PollValue()
        {
            Server.PollValue(this);
        }

        /// <summary>Called by the server to deliver a value.</summary>
        internal void RaiseValueChange(object value, ChangeType changeType, ParameterBase parameter)
        {
            _value = value;
            var attributes = new List<ParameterAttribute>();
            if (parameter != null)
            {
                foreach (KeyValuePair<string, object> attribute in parameter.GetAttributes())
                {
                    attributes.Add(new ParameterAttribute(attribute.Key, attribute.Value));
                }
            }
            ValueChangeEvent?.Invoke(this, new ValueChangeEventArgs(value, changeType, parameter, attributes));
        }

        /// <summary>Called by the server when an attribute of the subscribed parameter changes.</summary>
        internal void RaiseAttributeChange(string name, object value)
        {
            AttributeChangeEvent?.Invoke(this, new AttributeChangeEventArgs(name, value));
        }
    }
}
