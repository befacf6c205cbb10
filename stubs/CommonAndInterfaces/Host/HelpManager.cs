// Stand-in for the host's help manager service (the real host is not available).
using System.Windows;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Shows the help topic it is asked for in a plain message box, in place of a help viewer.
    /// </summary>
    public class HelpManager : IHelpMgr
    {
        public void ShowHelp(object parent, string topic)
        {
            MessageBox.Show(topic, "Help");
        }
    }
}
