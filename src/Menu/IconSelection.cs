/*
 * Chooses between two icon names read from a button's XML node. SetSelection switches to the
 * second icon only when the given value is in the semicolon-separated "icon2select" list and an
 * "icon2" name is present. SelectedIcon returns the chosen name.
 */
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.Menu
{
    public class IconSelection
    {
        public IconSelection(XmlNode buttonNode)
        {
            _buttonIconsName = new []
            {
                XmlUtilites.GetXmlAttribute(buttonNode, "icon"),
                XmlUtilites.GetXmlAttribute(buttonNode, "icon2"),
            };
            // Splitting on ';' means a list like "a;b" matches the values "a" and "b" exactly and
            // case-sensitively.
            _icon2Selections = XmlUtilites.GetXmlAttribute(buttonNode, "icon2select").Split(';');
        }

        /// <summary>
        /// Always falls back to icon 0 unless the value is listed and a second icon is named. Returns
        /// true only when the index actually changed.
        /// </summary>
        public bool SetSelection(string selectionValue)
        {
            var oldSelectedIndex = SelectedIndex;
            SelectedIndex = 0;

            if (_icon2Selections.Any(icon2Selection => selectionValue == icon2Selection) &&
                !string.IsNullOrEmpty(_buttonIconsName[1]))
            {
                SelectedIndex = 1;
            }

            return oldSelectedIndex != SelectedIndex;
        }

        public int SelectedIndex { get; private set; }

        public string SelectedIcon
        {
            get
            {
                // SelectedIndex is only ever set to 0 or 1 and the array always has two entries,
                // so this guard never fires as the class stands.
                if (SelectedIndex >= _buttonIconsName.Length)
                {
                    return "";
                }

                return _buttonIconsName[SelectedIndex];
            }
        }

        private readonly string[] _icon2Selections;
        private readonly string[] _buttonIconsName;
    }
}
