using System;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.Interop.MmiManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace MenuHost
{
    /// <summary>
    /// The host's window that the menu's Dialog items open (Dialog type and path in MenuTree.xml): it
    /// shows the launch info it was given.
    /// </summary>
    public class HostDialog : Window, IForm2
    {
        public string LaunchInfo
        {
            set
            {
                Title = value;
                Content = new TextBlock {Text = value, Margin = new Thickness(20)};
            }
        }

        public void Initialize(IServiceProvider serviceProvider, IParamStg storage, object owner)
        {
        }

        public void Show(Window owner, bool modeless)
        {
            Owner = owner;
            SizeToContent = SizeToContent.WidthAndHeight;
            if (modeless)
            {
                Show();
            }
            else
            {
                ShowDialog();
            }
        }
    }
}
