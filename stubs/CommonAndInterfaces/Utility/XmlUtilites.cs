// Stand-in for the maker's Lornevia.CommonAndInterfaces XML attribute helper (the real library is not available).
using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public static class XmlUtilites
    {
        /// <summary>
        /// The attribute's value, or "" when the node or the attribute is missing.
        /// </summary>
        public static string GetXmlAttribute(this XmlNode node, string name)
        {
            return node?.Attributes?[name]?.Value ?? "";
        }
    }
}
