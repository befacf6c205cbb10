/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace Lornevia.MenuManagement
{
    public partial class ApplyToAll : UserControl
    {
        public ApplyToAll()
        {
            InitializeComponent();
        }
    }
}
