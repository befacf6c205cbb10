/*
 * Converts an SA alarm button type to its title text for WPF bindings: Track, Bottom and Depth
 * each return their own resource string, any other value gets the object text, and conversion is
 * one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Lornevia.MenuManagement.Properties;

namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    /// <summary>
    /// Gives the title of an alarm button from its type; Depth and Bottom share one text.
    /// </summary>
    public class SaAlarmButtonTypeToText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if value is null or not a SaAlarmButtonType.
            switch ((SaAlarmButtonType)value)
            {
                case SaAlarmButtonType.Track:
                    return Resources.SaAlarmButtonTypeToText_Convert_TRACK;
                case SaAlarmButtonType.Bottom:
                    return Resources.SaAlarmButtonTypeToText_Convert_BOTTOM;
                case SaAlarmButtonType.Depth:
                    return Resources.SaAlarmButtonTypeToText_Convert_DEPTH;
                default:
                    return Resources.SaAlarmButtonTypeToText_Convert_OBJECT;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A two-way binding through this converter throws here.
            throw new NotSupportedException();
        }
    }
}
