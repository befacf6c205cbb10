/*
 * Icon callback with the standard event-handler signature of sender and EventArgs.
 */
using System;

namespace Lornevia.MenuManagement.Menu
{
    public interface IIconUser
    {
        void OnUseIcon(object sender, EventArgs e);
    }
}
