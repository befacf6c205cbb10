using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Each wheel notch steps at once with Accelerate.Yes and starts a 200 ms timer.
    /// </summary>
    public class MouseWheelTimer : DispatcherTimer
    {
        private IMenuItemData m_menuItemData;

        public MouseWheelTimer(IMenuItemData menuItemData)
        {
            Interval = new TimeSpan(0, 0, 0, 0, 200);
            m_menuItemData = menuItemData;
            Tick += MouseWheelTimer_Tick;
        }

        /// <summary>
        /// One-shot: the timer makes a single Increment with Accelerate.No, then stops itself.
        /// </summary>
        private void MouseWheelTimer_Tick(object sender, EventArgs e)
        {
            if (m_menuItemData != null)
            {
                m_menuItemData.Increment(Accelerate.No);
            }
            this.Stop();
        }

        public void Increment()
        {
            if (m_menuItemData != null)
            {
                m_menuItemData.Increment(Accelerate.Yes);
            }
            this.Start();
        }

        public void Decrement()
        {
            if (m_menuItemData != null)
            {
                m_menuItemData.Decrement(Accelerate.Yes);
            }
            this.Start();
        }

    }
}
