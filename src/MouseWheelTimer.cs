/*
 * Turns mouse wheel notches into value steps. Each notch steps the item data at once with
 * Accelerate.Yes and starts a 200 ms timer, whose tick makes one more plain step in the same
 * direction.
 */
using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement
{
    public class MouseWheelTimer : DispatcherTimer
    {
        private IMenuItemData m_menuItemData;
        private bool m_increment;

        public MouseWheelTimer(IMenuItemData menuItemData)
        {
            // Fixed 200 ms delay between a notch and the follow-up step.
            Interval = new TimeSpan(0, 0, 0, 0, 200);
            m_menuItemData = menuItemData;
            Tick += MouseWheelTimer_Tick;
        }

        /// <summary>
        /// One-shot: the timer makes a single step with Accelerate.No in the last notch's
        /// direction, then stops itself.
        /// </summary>
        private void MouseWheelTimer_Tick(object sender, EventArgs e)
        {
            if (m_menuItemData != null)
            {
                if (m_increment)
                {
                    m_menuItemData.Increment(Accelerate.No);
                }
                else
                {
                    m_menuItemData.Decrement(Accelerate.No);
                }
            }
            this.Stop();
        }

        /// <summary>
        /// With no item data the step is skipped but the timer still runs, and its tick then only
        /// stops it.
        /// </summary>
        public void Increment()
        {
            m_increment = true;
            if (m_menuItemData != null)
            {
                m_menuItemData.Increment(Accelerate.Yes);
            }
            this.Start();
        }

        public void Decrement()
        {
            m_increment = false;
            if (m_menuItemData != null)
            {
                m_menuItemData.Decrement(Accelerate.Yes);
            }
            this.Start();
        }

    }
}
