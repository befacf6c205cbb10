// Stand-in for the maker's on/off indicator control of CommonWpfForms (the real library is not available).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// A lamp and a label, bound to the Name and IsOn of the TruOnOffStateViewModel in its DataContext:
    /// the lamp is green when on and grey when off.
    /// </summary>
    public class TruOnOffState : UserControl
    {
        public TruOnOffState()
        {
            var lampStyle = new Style(typeof(Ellipse));
            lampStyle.Setters.Add(new Setter(Shape.FillProperty, Brushes.Gray));
            var onTrigger = new DataTrigger { Binding = new Binding("IsOn"), Value = true };
            onTrigger.Setters.Add(new Setter(Shape.FillProperty, Brushes.LimeGreen));
            lampStyle.Triggers.Add(onTrigger);

            var lamp = new Ellipse { Width = 10, Height = 10, Margin = new Thickness(4, 0, 4, 0), Stroke = Brushes.Black, Style = lampStyle };
            var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 4, 0) };
            label.SetBinding(TextBlock.TextProperty, new Binding("Name"));

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(lamp);
            panel.Children.Add(label);
            Content = panel;
        }
    }
}
