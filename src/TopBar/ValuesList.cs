/*
 * Keeps a dictionary of named TopBar value items in step with one string parameter, ValuesList,
 * whose text has the form Name|1;Name|0;. Edits made through AddItem and SetItemVisible are
 * serialized into that parameter by UpdateListParameter, which then raises OnValuesListChanged.
 * Text arriving through ValuesListString or through the provider's ParameterChanged event is
 * parsed, merged into the dictionary and written back in normalized form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.MenuManagement.TopBar
{
    public class ValuesList
    {
        /// <summary>
        /// Keyed by item name. It stores the first IValueItem object added for each name, and later
        /// updates modify that object in place.
        /// </summary>
        private readonly Dictionary<string, IValueItem> _valueItemDictionary = new Dictionary<string, IValueItem>(10);
        private readonly StringParameter _valuesList = new StringParameter();

        public ValuesList(ParameterProvider parameterProvider, StringParameter valuesList)
        {
            // Replaces the field's default instance before Initialize runs, so the caller's
            // parameter is the one registered with the provider.
            _valuesList = valuesList;
            Initialize(parameterProvider);
        }

        public ValuesList(ParameterProvider parameterProvider)
        {
            Initialize(parameterProvider);
        }

        public Dictionary<string, IValueItem> ValueItemDictionary
        {
            get { return _valueItemDictionary; }
        }

        public string ValuesListString
        {
            get { return _valuesList.Value;}
            set { UpdateValuesList(value, false); }
        }

        public event ValuesListChanged OnValuesListChanged;
        public delegate void ValuesListChanged(object sender, EventArgs e);

        private void Initialize(ParameterProvider parameterProvider)
        {
            parameterProvider.Add(_valuesList.Initialize("ValuesList", "Semicolon separated list of values to be shown in TopBar, 1 is visible, 0 is is hidden", ""));
            parameterProvider.ParameterChanged += ParameterProviderParameterChanged;
        }

        public void UpdateItem(IValueItem valueItem, bool forceVisible)
        {
            if (_valueItemDictionary.ContainsKey(valueItem.Name))
            {
                // With forceVisible set, the stored item takes the incoming visibility. Otherwise
                // only a hidden incoming item is changed: the stored visibility is copied into it,
                // and the stored item stays as it was.
                if (forceVisible)
                    _valueItemDictionary[valueItem.Name].IsVisible = valueItem.IsVisible;
                else 
                    if (!valueItem.IsVisible)
                        valueItem.IsVisible = _valueItemDictionary[valueItem.Name].IsVisible;
                
                // The registered flag can only move from false to true here, while
                // ForceTitleTranslate is always overwritten.
                if (!_valueItemDictionary[valueItem.Name].IsRegistered)
                        _valueItemDictionary[valueItem.Name].IsRegistered = valueItem.IsRegistered;
				_valueItemDictionary[valueItem.Name].ForceTitleTranslate = valueItem.ForceTitleTranslate;
            }
            else
                AddItem(valueItem);
        }

        public void AddItem(IValueItem valueItem)
        {
            // Duplicate names are ignored, leaving both the parameter text and the event
            // untouched.
            if (!_valueItemDictionary.ContainsKey(valueItem.Name))
            {
                _valueItemDictionary.Add(valueItem.Name, valueItem);
                UpdateListParameter();
            }
        }

        private void UpdateListParameter()
        {
            var listValue = new StringBuilder(256);

            foreach (IValueItem valueItem in _valueItemDictionary.Values)
            {
                // Items A (visible) and B (hidden) give "A|1;B|0;", written in dictionary
                // enumeration order.
                listValue.Append(valueItem.Name + "|" + (valueItem.IsVisible ? "1" : "0") + ";");
            }

            UpdateValuesList(listValue.ToString());
            // The event passes null instead of an EventArgs, so handlers must not rely on e.
            if (OnValuesListChanged != null)
                OnValuesListChanged(this, null);
        }

        protected virtual void UpdateValuesList(string text)
        {
            _valuesList.Update(text);
        }

        public bool IsItemVisible(string itemName)
        {
            IValueItem valueItem;
            _valueItemDictionary.TryGetValue(itemName, out valueItem);
            return (valueItem != null && valueItem.IsVisible);
        }

        public void SetItemVisible(string itemName, bool visible)
        {
            IValueItem valueItem;
            _valueItemDictionary.TryGetValue(itemName, out valueItem);
            if (valueItem != null)
            {
                valueItem.IsVisible = visible;
                UpdateListParameter();
            }
        }

        private void UpdateValuesList(string values, bool isRegistered)
        {
            // Each ';' entry needs at least one '|'. The last part is the flag, and only "1" means
            // visible; the other parts are rejoined, so "Speed|Depth|0" yields the name
            // "Speed|Depth", hidden. Entries without '|', such as the empty piece after a trailing
            // ';', are skipped.
            string[] valueArray = values.Split(';');
            foreach (var value in valueArray)
            {
                string[] valueArray2 = value.Split('|');
                if (valueArray2.Length > 1)
                {
                    bool isVisible = (valueArray2[valueArray2.Length - 1] == "1");
                    string valueName = valueArray2[0];
                    for (int i = 1; i < valueArray2.Length - 1; i++)
                    {
                        valueName += "|" + valueArray2[i];
                    }
                    // forceVisible is true, so the parsed visibility overrides the stored item's.
                    UpdateItem(new ValueItem(valueName, isVisible, isRegistered), true);
                }
            }
            // Runs even when nothing changed, rewriting the parameter in normalized form and
            // raising the event.
            UpdateListParameter();
        }

        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Reacts only to the "ValuesList" name. Items parsed here are marked registered,
            // unlike those set through ValuesListString.
            switch (args.Name)
            {
                case "ValuesList":
                    UpdateValuesList(_valuesList.Value, true);
                    break;
            }
        }

        public class ValueItem : IValueItem
        {
            public ValueItem(string name, bool isDefaultVisible, bool isRegistered)
            {
				ForceTitleTranslate = "";
                Name = name;
                IsVisible = isDefaultVisible;
                IsRegistered = isRegistered;
            }

            public string Name{get; private set;}
            public bool IsVisible{get; set;}
            public bool IsRegistered { get; set; }
			public string ForceTitleTranslate { get; set; }
        }
    }
}
