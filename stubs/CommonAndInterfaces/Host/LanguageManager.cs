// Stand-in for the host's language manager service (the real host is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Texts by language, namespace and key, as the host adds them. GetString answers from the
    /// current language and gives the key when there is no text. Setting Language calls every
    /// advised user.
    /// </summary>
    public class LanguageManager : ILanguageManager
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private readonly List<ILanguageUser> _users = new List<ILanguageUser>();
        private string _language = "";

        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                foreach (var user in _users.ToArray())
                {
                    user.OnLanguageChanged(this, EventArgs.Empty);
                }
            }
        }

        public void AddText(string language, string nameSpace, string key, string text)
        {
            _texts[TextKey(language, nameSpace, key)] = text;
        }

        public void Advice(ILanguageUser languageUser)
        {
            _users.Add(languageUser);
        }

        public string GetString(string nameSpace, string key)
        {
            string text;
            return _texts.TryGetValue(TextKey(_language, nameSpace, key), out text) ? text : key;
        }

        private static string TextKey(string language, string nameSpace, string key)
        {
            return language + "\n" + nameSpace + "\n" + key;
        }
    }
}
