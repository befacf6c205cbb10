// Stand-in for the maker's Lornevia.CommonAndInterfaces form launcher (the real library is not available).
using System;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities
{
    public static class FormLauncher
    {
        /// <summary>
        /// Creates the named type from the named assembly file, handing initObjects to its
        /// constructor, and shows it: a WPF window owned by the main window, or a Windows Forms
        /// form; modeless, or as a dialog when modeless is false.
        /// </summary>
        public static void Launch(string assemblyFile, string typeName, bool modeless, object[] initObjects)
        {
            var form = Activator.CreateInstance(Instantiator.LoadType(assemblyFile, typeName), initObjects);
            var window = form as Window;
            if (window != null)
            {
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
            var winForm = form as System.Windows.Forms.Form;
            if (winForm != null)
            {
                if (modeless)
                {
                    winForm.Show();
                }
                else
                {
                    winForm.ShowDialog();
                }
            }
        }
    }
}
