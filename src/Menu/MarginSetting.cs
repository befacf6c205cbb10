/*
 * Holds margin factors for up to two icons, read from the "iconMarginFactor" and
 * "icon2MarginFactor" XML attributes. An empty attribute or an out-of-range index yields 0.375.
 */
using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.Menu
{
    public class MarginSetting
    {
        public MarginSetting(XmlNode buttonNode)
        {
            _iconMarginFactors[0] = GetMarginFactor(buttonNode, "iconMarginFactor");
            _iconMarginFactors[1] = GetMarginFactor(buttonNode, "icon2MarginFactor");
        }

        private static double GetMarginFactor(XmlNode buttonNode, string iconMarginFactorAttribute)
        {
            var marginFactor = XmlUtilites.GetXmlAttribute(buttonNode, iconMarginFactorAttribute);
            return (marginFactor.Length > 0) ? Convert.ToDouble(marginFactor, NumberFormatInfo.InvariantInfo) :
                        DEFAULT_MARGIN;
        }

        public double GetMarginFactor()
        {
            return GetMarginFactor(0);
        }

        public double GetMarginFactor(int iconIndex)
        {
            // Only indexes 0 and 1 read the array; -1 or 2 return 0.375.
            return (iconIndex >= 0) && (iconIndex < MAX_ICONS) ? _iconMarginFactors[iconIndex] : DEFAULT_MARGIN;
        }

        private const double DEFAULT_MARGIN = 0.375;
        private const int MAX_ICONS = 2;

        private readonly double[] _iconMarginFactors = new [] { DEFAULT_MARGIN, DEFAULT_MARGIN };
    }
}
