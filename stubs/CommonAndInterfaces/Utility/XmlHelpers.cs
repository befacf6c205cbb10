// Stand-in for the maker's Lornevia.CommonAndInterfaces XML helper (the real library is not available).
using System.Xml;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public static class XmlHelpers
    {
        /// <summary>
        /// The attribute's value, or defaultValue when the node or the attribute is missing.
        /// </summary>
        public static string GetAttribute(XmlNode node, string attributeName, string defaultValue)
        {
            return node?.Attributes?[attributeName]?.Value ?? defaultValue;
        }
    }
}
