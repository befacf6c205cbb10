using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// One tab per mode, in the order added; the selected mode's tab is highlighted. A name that
    /// no tab has, null included, leaves no tab highlighted. The tabs only show the modes: a click
    /// selects nothing.
    /// </summary>
    public partial class Tabs
    {
        public Tabs()
        {
            InitializeComponent();
        }

        public void Add(List<string> modeNames)
        {
            foreach (string modeName in modeNames)
            {
                Add(modeName);
            }
        }

        public void Add(string modeName)
        {
            tabPanel.Children.Add(new TextBlock
                                      {
                                          Text = modeName,
                                          Padding = new Thickness(8, 0, 8, 0),
                                          VerticalAlignment = VerticalAlignment.Center
                                      });
        }

        public void Clear()
        {
            tabPanel.Children.Clear();
        }

        public void Select(string modeName)
        {
            foreach (TextBlock tab in tabPanel.Children)
            {
                bool selected = tab.Text == modeName;
                tab.Background = selected ? SystemColors.HighlightBrush : null;
                tab.Foreground = selected ? SystemColors.HighlightTextBrush : SystemColors.ControlTextBrush;
            }
        }
    }
}
