// Stand-in for the host's help manager service (the real host is not available).
using System;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Keeps the last help request (parent and topic) and raises HelpShown for it.
    /// </summary>
    public class HelpManager : IHelpMgr
    {
        public event EventHandler HelpShown;

        public object Parent { get; private set; }

        public string Topic { get; private set; }

        public void ShowHelp(object parent, string topic)
        {
            Parent = parent;
            Topic = topic;
            HelpShown?.Invoke(this, EventArgs.Empty);
        }
    }
}
