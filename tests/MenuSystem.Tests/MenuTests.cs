/*
 * Holds two test classes. MenuTimerTests drives AccelerateTimer and MouseWheelTimer against a
 * StepRecorder, which implements IMenuItemData and records each Increment or Decrement with its
 * Accelerate level. RunDispatcher pumps the dispatcher until the recorder has taken enough steps
 * or a timeout ends the frame. MenuIconRuleTests builds IconSelection and MarginSetting from
 * one-element XML nodes and checks which icon and margin factor each picks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement;
using Lornevia.MenuManagement.Menu;
using Xunit;

namespace MenuSystem.Tests
{
    /// <summary>
    /// The side menu's step timers, run on this thread's dispatcher.
    /// </summary>
    public class MenuTimerTests
    {
        /// <summary>
        /// Records the steps a timer makes; stops the dispatcher frame after StopAfter steps.
        /// </summary>
        private class StepRecorder : IMenuItemData
        {
            /// <summary>
            /// Each entry is the sign followed by the enum name, for example "+Acc1" or "-End".
            /// </summary>
            public readonly List<string> Steps = new List<string>();
            public DispatcherFrame Frame;
            /// <summary>
            /// At int.MaxValue the count never ends the frame, so only the timeout stops the
            /// dispatcher.
            /// </summary>
            public int StopAfter = int.MaxValue;

            public void Increment(Accelerate accelerate) { Record("+" + accelerate); }
            public void Decrement(Accelerate accelerate) { Record("-" + accelerate); }

            private void Record(string step)
            {
                Steps.Add(step);
                // Steps taken while no frame is running are still recorded, because Frame is null
                // then. The final step from Stop after RunDispatcher is one of these.
                if (Frame != null && Steps.Count >= StopAfter)
                {
                    Frame.Continue = false;
                }
            }

            /// <summary>
            /// The remaining members are inert; the timers under test only call Increment and
            /// Decrement here.
            /// </summary>
            public bool CanScroll { get { return false; } }
            public bool CanClose { get; set; }
            public double ItemHeight { get { return 0; } }
            public XmlNodeList SubMenuItems { get { return null; } }
            public IParamStg StateStorage { get { return null; } }
            public IServiceLocator Locator { get { return null; } }
            public void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight) { }
            public string GetValue() { return ""; }
            public void SetValue() { }
            public void Advice(IParameterValidationUser parameterValidationUser) { }
            public void DoCommand() { }
            public void OnMenuPositionChanged(object sender, EventArgs e) { }
        }

        /// <summary>
        /// Runs the dispatcher until the recorder ends the frame or the time is up.
        /// </summary>
        private static void RunDispatcher(StepRecorder recorder, int milliseconds)
        {
            var frame = new DispatcherFrame();
            recorder.Frame = frame;
            var timeout = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            // The timeout stops itself so it cannot tick again into a frame that has already
            // ended.
            timeout.Tick += (sender, e) => { timeout.Stop(); frame.Continue = false; };
            timeout.Start();
            Dispatcher.PushFrame(frame);
            timeout.Stop();
            // Frame is cleared so steps taken after this call do not act on a finished frame.
            recorder.Frame = null;
        }

        [Fact]
        public void HeldArrowStepsPlainThenFasterThenLargerAndReleaseEndsIt()
        {
            // With 21 steps the run covers every level: 1 "No", then steps 2–9 "Yes", 10–19 "Acc1"
            // and 20–21 "Acc2". Stop then adds a 22nd "End" step.
            var recorder = new StepRecorder { StopAfter = 21 };
            var timer = new AccelerateTimer(recorder) { IntervalInMs = 10 };

            // Start(true) steps upward, which is why every recorded step has a "+".
            timer.Start(true);
            RunDispatcher(recorder, 10000);
            timer.Stop(Accelerate.End);

            var expected = new List<string> { "+No" };
            for (var i = 2; i <= 9; i++) expected.Add("+" + Accelerate.Yes);
            for (var i = 10; i <= 19; i++) expected.Add("+" + Accelerate.Acc1);
            expected.Add("+" + Accelerate.Acc2);
            expected.Add("+" + Accelerate.Acc2);
            expected.Add("+" + Accelerate.End);
            Assert.Equal(expected, recorder.Steps);
        }

        [Fact]
        public void ShortClickAfterALongHoldMakesOneStep()
        {
            // A first long hold of 9 steps at 400 ms takes the timer past its opening steps. The
            // clear then removes those steps, so only the second press is checked.
            var recorder = new StepRecorder { StopAfter = 9 };
            var timer = new AccelerateTimer(recorder) { IntervalInMs = 400 };
            // Start(false) steps downward, as the "-End" below shows.
            timer.Start(false);
            RunDispatcher(recorder, 10000);
            timer.Stop(Accelerate.End);
            recorder.Steps.Clear();

            // A press shorter than the full interval: only the release steps.
            timer.Start(false);
            // 250 ms is shorter than the 400 ms interval, so no tick happens before Stop. This
            // holds even though the timer was just held for a long time.
            RunDispatcher(recorder, 250);
            timer.Stop(Accelerate.End);

            Assert.Equal(new List<string> { "-" + Accelerate.End }, recorder.Steps);
        }

        [Fact]
        public void WheelNotchStepsNowAndOnceMoreInItsDirection()
        {
            // A wheel notch steps once at once with "Yes" and once more from the timer with "No",
            // then disables itself. StopAfter 2 ends the frame on that second step.
            var recorder = new StepRecorder { StopAfter = 2 };
            var timer = new MouseWheelTimer(recorder);

            timer.Decrement();
            RunDispatcher(recorder, 2000);

            Assert.Equal(new List<string> { "-" + Accelerate.Yes, "-" + Accelerate.No }, recorder.Steps);
            Assert.False(timer.IsEnabled);
        }
    }

    /// <summary>
    /// The combined item's icon and margin choice from its LeftButton/RightButton node.
    /// </summary>
    public class MenuIconRuleTests
    {
        private static XmlNode Node(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void ValueListedInIcon2SelectPicksTheSecondIcon()
        {
            // icon2select lists the values, separated by ";", that pick icon2.
            var selection = new IconSelection(Node("<LeftButton icon=\"Down\" icon2=\"Stop\" icon2select=\"0;5\" />"));

            // SetSelection returns true only when the choice changes. "5" moves to icon2 and
            // returns true. "0" is also listed, so the choice stays at index 1 and it returns
            // false. "3" is not listed, so the choice returns to the first icon and it returns
            // true.
            Assert.True(selection.SetSelection("5"));
            Assert.Equal("Stop", selection.SelectedIcon);
            Assert.False(selection.SetSelection("0"));
            Assert.Equal(1, selection.SelectedIndex);
            Assert.True(selection.SetSelection("3"));
            Assert.Equal("Down", selection.SelectedIcon);
        }

        [Fact]
        public void MarginFactorFollowsTheSelectedIconWithDefaultOtherwise()
        {
            // The margin factor is taken per icon index. Index 0 uses iconMarginFactor and index 1
            // uses icon2MarginFactor. An index with no attribute, or a null node, gets 0.375.
            var margins = new MarginSetting(Node("<RightButton iconMarginFactor=\"0.25\" icon2MarginFactor=\"0.5\" />"));

            Assert.Equal(0.25, margins.GetMarginFactor());
            Assert.Equal(0.5, margins.GetMarginFactor(1));
            Assert.Equal(0.375, margins.GetMarginFactor(2));
            Assert.Equal(0.375, new MarginSetting(null).GetMarginFactor(1));
        }
    }
}
