// Stand-in for the maker's Lornevia.CommonAndInterfaces form launcher (the real library is not available).
using System;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities
{
    public static class FormLauncher
    {
        /// <summary>
        /// Creates the named WPF window type from the named assembly file, handing initObjects to
        /// its constructor, and shows it owned by the main window: modeless, or as a dialog when
        /// modeless is false.
        /// </summary>
        public static void Launch(string assemblyFile, string typeName, bool modeless, object[] initObjects)
        {
            var window = (Window) Activator.CreateInstance(Instantiator.LoadType(assemblyFile, typeName), initObjects);
            window.Owner = Application.Current.MainWindow;
            if (modeless)
            {
                window.Show();
            }
            else
            {
                window.ShowDialog();
            }
        }
    }
}
