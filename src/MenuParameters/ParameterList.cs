/*
 * Keeps a selectable list of values for a parameter. _listUntranslated holds the raw entries, and
 * the list itself holds their display form, translated when a language manager is present and
 * marked '*' for the default. The selected index and the parameter's Value are kept in step
 * through each entry's UseValue. UpdateList rebuilds both lists from a ';'-separated string,
 * OnLanguageChanged rebuilds only the display side, and listeners learn of changes through
 * OnListUpdated and OnListIndexChanged.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class ParameterList : List<IParameterShowValues>, IParameterList, ILanguageUser
    {
        #region Private member variables

        private readonly List<Untranslated> _listUntranslated = new List<Untranslated>(5);
        private readonly ILanguageManager _languageManager;
        private string _namespace;
        private IDisplayButtonParameter _parameter;
        /// <summary>
        /// A value of -1 means nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;

        #endregion

        #region Construction

        public ParameterList(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
            if (_languageManager != null)
            {
                _languageManager.Advice(this);
            }
        }

        #endregion

        #region IParameterList Members

        /// <summary>
        /// Decrement and Increment stop at the ends of the list rather than wrapping.
        /// </summary>
        public void Decrement()
        {
            if (SelectedIndex > 0)
            {
                --SelectedIndex;
            }
        }

        public void Increment()
        {
            if (SelectedIndex < _listUntranslated.Count - 1)
            {
                ++SelectedIndex;
            }
        }

        public string Namespace
        {
            set { _namespace = value; }
        }

        public IDisplayButtonParameter Parameter
        {
            get { return _parameter; }
            set { _parameter = value; }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Any value is stored, including -1 or out-of-range ones, but only an index inside
                // the list copies that entry's UseValue into the parameter.
                _selectedIndex = value;
                if (value >= 0 && value < _listUntranslated.Count)
                {
                    _parameter.Value = _listUntranslated[value].UseValue;
                }
            }
        }

        /// <summary>
        /// The parameter takes the given value first. If no entry's UseValue matches it, the index
        /// becomes -1 and the parameter keeps the unmatched value. Parameter must be set before
        /// this call.
        /// </summary>
        public void SelectListItem(string listItem)
        {
            _parameter.Value = listItem;
            SelectedIndex = _listUntranslated.FindIndex(ExactMatch);

            if (OnListIndexChanged != null)
            {
                OnListIndexChanged(this, new ListIndexEventArgs(SelectedIndex));
            }
        }

        public void SelectListParameter(string listParameter)
        {
            _parameter.Value = listParameter;
            SelectedIndex = _listUntranslated.FindIndex(ExactMatch);

            if (OnListIndexChanged != null)
            {
                OnListIndexChanged(this, new ListIndexEventArgs(SelectedIndex));
            }
        }

        public bool UpdateList(string arguments, string defaultValue)
        {
            // The lock covers both list rebuilds and the reselection; the event is raised only
            // after the lock is released.
            lock(this)
            {
                _listUntranslated.Clear();
                Clear();
                if (arguments != null)
                {
                    // Each ';'-separated piece is one entry, so 'a;b' gives two entries and an
                    // empty string gives one empty entry.
                    String[] listStrings = arguments.Split(';');
                    foreach (var item in listStrings)
                    {
                        Untranslated untranslated = new Untranslated(item);
                        string defaultSign = String.Empty;
                        // The entry whose UseValue equals defaultValue gets the '*' marker;
                        // several equal entries would each get it.
                        if (defaultValue != null && defaultValue == untranslated.UseValue)
                        {
                            defaultSign = "*";
                        }
                        _listUntranslated.Add(untranslated);
                        string nameSpace = _namespace ?? String.Empty;
                        Add(_languageManager != null ? new ParameterShowValues(_languageManager.GetString(nameSpace, untranslated.DisplayValue), defaultSign) : new ParameterShowValues(item, defaultSign));
                    }
                }
                // Reselects by matching the parameter's current Value, which gives -1 when that
                // value is absent from the new list.
                SelectedIndex = _listUntranslated.FindIndex(ExactMatch);
            }

            if (OnListUpdated != null)
            {
                OnListUpdated(this, null);
            }
            return true;
        }

        private bool ExactMatch(Untranslated untranslated)
        {
            return _parameter.Value == untranslated.UseValue;
        }

        public event ListIndexEventHandler OnListIndexChanged;
        public event EventHandler OnListUpdated;

        #endregion

        #region ILanguageUser Members

        /// <summary>
        /// Hides List.Count, so callers holding a ParameterList see the raw entry count; through a
        /// List&lt;IParameterShowValues&gt; reference the base Count still applies.
        /// </summary>
        public new int Count
        {
            get { return _listUntranslated.Count; }
        }
        
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            int idx = SelectedIndex;

            if (_listUntranslated.Count > 0)
            {
                // The default marker is found on the current display list before that list is
                // cleared, so the rebuilt list keeps it on the same entry.
                int defaultIdx = -1;
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].DefaultSign == "*")
                    {
                        defaultIdx = i;
                        break;
                    }
                }
                lock (this)
                {
                    Clear();

                    for (int i = 0; i < _listUntranslated.Count; i++)
                    {
                        Untranslated untranslated = _listUntranslated[i];
                        string defaultSign = i == defaultIdx ? "*" : string.Empty;
                        // A missing namespace is translated as an empty one, as in UpdateList.
                        if (_languageManager != null)
                        {
                            Add(new ParameterShowValues(_languageManager.GetString(_namespace ?? String.Empty, untranslated.DisplayValue), defaultSign));
                        }
                        else
                        {
                            // Without a language manager the fallback shows UseValue, not the item
                            // text that UpdateList shows.
                            Add(new ParameterShowValues(untranslated.UseValue, defaultSign));
                        }
                    }
                    // Reassigning the saved index writes that entry's UseValue to the parameter
                    // again.
                    SelectedIndex = idx;
                }

                if (OnListUpdated != null)
                {
                    OnListUpdated(this, null);
                }
            }
        }

        #endregion
    }
}
