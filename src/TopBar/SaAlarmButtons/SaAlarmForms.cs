using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    /// <summary>
    /// Setup form of an SA alarm button, opened by FormLauncher with {inAlarm, type}. It shows its
    /// title and limit labels, and a red background while in alarm; nothing more is named.
    /// </summary>
    public class SaAlarmForm : Window
    {
        protected SaAlarmForm(bool inAlarm, string title, params string[] labels)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            var panel = new StackPanel { Margin = new Thickness(10) };
            foreach (var label in labels)
            {
                panel.Children.Add(new Label { Content = label });
            }
            Content = panel;
            if (inAlarm)
            {
                Background = Brushes.Red;
            }
        }
    }

    public class TrackAlarmForm : SaAlarmForm
    {
        public TrackAlarmForm(bool inAlarm, SaAlarmButtonType type)
            : base(inAlarm, Properties.Resources.SaAlarmButtonTypeToText_Convert_TRACK)
        {
        }
    }

    public class ObjectAlarmForm : SaAlarmForm
    {
        public ObjectAlarmForm(bool inAlarm, SaAlarmButtonType type)
            : base(inAlarm, Properties.Resources.SaAlarmButtonTypeToText_Convert_OBJECT)
        {
        }
    }

    /// <summary>
    /// Serves Depth (shallow and deep water limits) and Bottom (the vertical limit below the keel
    /// and the horizontal range limit).
    /// </summary>
    public class BottomAlarmForm : SaAlarmForm
    {
        public BottomAlarmForm(bool inAlarm, SaAlarmButtonType type)
            : base(
                inAlarm,
                type == SaAlarmButtonType.Depth
                    ? Properties.Resources.Dialog_BottomAlarm_Title_DepthAlarmSetups
                    : Properties.Resources.Dialog_BottomAlarm_Title_BottomAlarmSetups,
                type == SaAlarmButtonType.Depth
                    ? new[] { Properties.Resources.Dialog_BottomAlarm_Label_ShallowWaterAlarmLimit, Properties.Resources.Dialog_BottomAlarm_Label_DeepWaterAlarmLimit }
                    : new[] { Properties.Resources.Dialog_BottomAlarm_Label_DepthBelowKeelAlarmLimit, Properties.Resources.Dialog_BottomAlarm_Label_HorizontalRangeAlarmLimit })
        {
        }
    }
}
