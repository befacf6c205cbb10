/*
 * Repeats an increment or decrement on the menu item data while a button is held, and speeds up
 * the longer the hold lasts. Start(bool) fixes the direction and resets the tick count and the
 * interval. Each Tick then calls ButtonClick with an acceleration level taken from the count.
 * Stop(Accelerate) halts the timer and sends one last step with the caller's level.
 */
using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement
{
    public class AccelerateTimer : DispatcherTimer, IAccelerateTimer
    {
        private bool m_increment = true;
        private IMenuItemData m_menuItemData;

        public AccelerateTimer(IMenuItemData menuItemData)
        {
            m_menuItemData = menuItemData;
            Tick += AccelerateTimer_Tick;
        }

        #region Timer control

        private int tickCounter;
        /// <summary>
        /// The first tick after Start has count 0, so it gives Accelerate.No at the stored
        /// interval. Later ticks with count 2 to 9 give Yes and shrink the interval to 900/count ms
        /// (2 gives 450, 9 gives 100). Counts 10 to 19 give Acc1 and 20 onward give Acc2, and both
        /// keep the last 100 ms interval.
        /// </summary>
        private void AccelerateTimer_Tick(object sender, EventArgs e)
        {
            Accelerate acc = Accelerate.No;

            if (tickCounter++ > 0)
            {
                if (tickCounter < 10)
                {
                    acc = Accelerate.Yes;
                    Interval = new TimeSpan(0, 0, 0, 0, 900 / tickCounter);
                }
                else if (tickCounter < 20) // Acceleration plus 1
                {
                    acc = Accelerate.Acc1;
                }
                else // Acceleration plus 2
                {
                    acc = Accelerate.Acc2;
                }
            }
            ButtonClick(acc);
        }

        private int m_intervalInMs = 1000;

        public int IntervalInMs
        {
            get
            {
                return m_intervalInMs;
            }
            set
            {
                m_intervalInMs = value;
                Interval = new TimeSpan(0, 0, 0, 0, m_intervalInMs);
            }
        }

        public void Start(bool increment)
        {
            m_increment = increment;
            // Resets the count and the interval so every hold begins with a plain step after the
            // full stored interval.
            IntervalInMs = m_intervalInMs;
            tickCounter = 0;
            Start();
        }

        public void Stop(Accelerate accelerate)
        {
            this.Stop();
            ButtonClick(accelerate);
        }

        #endregion

        private void ButtonClick(Accelerate accelerate)
        {
            if (m_increment)
            {
                m_menuItemData.Increment(accelerate);
            }
            else
            {
                m_menuItemData.Decrement(accelerate);
            }
        }
    }
}
