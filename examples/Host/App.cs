using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MenuHost
{
    /// <summary>
    /// Starts the host: one application, one main window.
    /// </summary>
    public static class App
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            // The skin's colours of the top-line values.
            application.Resources["LevelOneValueColor"] = Brushes.Black;
            application.Resources["LevelOneValueDisabledColor"] = Brushes.Gray;
            application.Resources["LevelOneValueSignalledColor"] = Brushes.Red;
            // The logo that the top bar shows and drags the window by: a blank placeholder.
            application.Resources["LorneviaLogo"] = new DrawingImage(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new Rect(0, 0, 90, 30))));
            // Answers posted to the window's thread arrive on it once Run starts.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            application.Run(new MainWindow());
        }
    }
}
