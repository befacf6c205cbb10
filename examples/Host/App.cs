using System;
using System.Windows;
using System.Windows.Media;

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
            application.Run(new MainWindow());
        }
    }
}
