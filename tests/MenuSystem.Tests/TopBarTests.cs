/*
 * Tests top bar parts without a UI. ValuesList keeps a "name|flag;" string of value items and
 * their visibility, and listens on a ParameterProvider. AlarmList is fed by a
 * PositionObjectsAdapter. AlarmSoundManager is given a sound file that does not exist. The
 * ValuesList tests set the string directly, write it through the provider, or register items with
 * UpdateItem, then read back the visibility and the normalised string.
 */
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Host;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.MenuManagement.TopBar;
using Lornevia.MenuManagement.TopBar.SaAlarmButtons;
using Xunit;

namespace MenuSystem.Tests
{
    /// <summary>
    /// The top bar's values list, value items and SA alarm list and sound.
    /// </summary>
    public class TopBarTests
    {
        [Fact]
        public void ValuesListStringSetsVisibilityAndComesBackNormalised()
        {
            var valuesList = new ValuesList(new ParameterProvider());

            // The last "|" separates the name from the flag, so "a|b|1" is item "a|b", shown. A
            // flag other than 1, such as "x", hides the item, and it is written back as "0". Every
            // entry, the last one included, ends with ";".
            valuesList.ValuesListString = "Depth|1;Speed|0;a|b|1;Heading|x";

            Assert.True(valuesList.IsItemVisible("Depth"));
            Assert.False(valuesList.IsItemVisible("Speed"));
            Assert.True(valuesList.IsItemVisible("a|b"));
            Assert.False(valuesList.IsItemVisible("Heading"));
            Assert.Equal("Depth|1;Speed|0;a|b|1;Heading|0;", valuesList.ValuesListString);
        }

        [Fact]
        public void SetItemVisibleRewritesTheStringAndTellsTheArea()
        {
            var valuesList = new ValuesList(new ParameterProvider());
            valuesList.ValuesListString = "Depth|1;Speed|0;";
            var changes = 0;
            // The counter shows that SetItemVisible raises OnValuesListChanged exactly once.
            valuesList.OnValuesListChanged += (sender, e) => changes++;

            valuesList.SetItemVisible("Speed", true);

            Assert.Equal("Depth|1;Speed|1;", valuesList.ValuesListString);
            Assert.Equal(1, changes);
        }

        /// <summary>
        /// A write from outside reaches the list and marks its items registered; the list's own
        /// rewrite of the parameter must not raise the change again (it would never end).
        /// </summary>
        [Fact]
        public void ValuesListParameterWrittenThroughTheProviderUpdatesTheList()
        {
            var provider = new ParameterProvider();
            var valuesList = new ValuesList(provider);
            int result;

            // A write to the "ValuesList" parameter through the provider reaches the list. The
            // list then reads Depth as hidden.
            provider.SetParameter_r("ValuesList", "Depth|0;Speed|1;", out result);

            Assert.False(valuesList.IsItemVisible("Depth"));
            Assert.True(valuesList.ValueItemDictionary.Values.All(item => item.IsRegistered));
        }

        /// <summary>
        /// As Values.AddItem does: an area registered hidden takes the stored visibility, and the
        /// stored item becomes registered.
        /// </summary>
        [Fact]
        public void RegisteredItemTakesStoredVisibility()
        {
            var valuesList = new ValuesList(new ParameterProvider());
            valuesList.ValuesListString = "OwnShipDepth|1;";
            var item = new ValuesList.ValueItem("OwnShipDepth", false, true);

            valuesList.UpdateItem(item, false);
            // An item not in the stored string keeps its own visibility and is appended as
            // "OwnShipSpeed|0;".
            valuesList.UpdateItem(new ValuesList.ValueItem("OwnShipSpeed", false, true), false);

            Assert.True(item.IsVisible);
            Assert.True(valuesList.ValueItemDictionary["OwnShipDepth"].IsRegistered);
            Assert.Equal("OwnShipDepth|1;OwnShipSpeed|0;", valuesList.ValuesListString);
        }

        [Fact]
        public void AlarmListFollowsTheAdapterAndAcknowledgesOldestFirst()
        {
            var adapter = new PositionObjectsAdapter();
            var alarmList = new AlarmList(adapter);
            var flags = new List<bool>();
            alarmList.OnAlarmStateChanged += isAlarm => flags.Add(isAlarm);

            // EnterAlarm(7) is sent twice and 9 enters and then leaves. A single RemoveAlarmObject
            // below then clears the list, so 7 is held once and 9 is gone.
            adapter.EnterAlarm(7);
            adapter.EnterAlarm(7);
            adapter.EnterAlarm(9);
            adapter.LeaveAlarm(9);
            Assert.True(alarmList.HasAlarm);

            alarmList.RemoveAlarmObject();
            Assert.False(alarmList.HasAlarm);
            // Removing from an empty list does not throw, and 3 entering and leaving leaves no
            // alarm. The flags record six notifications for the eight actions, and only the last
            // one reports false.
            alarmList.RemoveAlarmObject();
            adapter.EnterAlarm(3);
            adapter.LeaveAlarm(3);

            Assert.Equal(new[] { true, true, true, true, true, false }, flags);
        }

        [Fact]
        public void AlarmSoundWithAMissingFileIsLoggedOnceAndNotThrown()
        {
            var soundManager = new AlarmSoundManager("/nonexistent/PI50AlarmSound.wav");
            // MsgLog is shared, so only messages logged after this count are checked.
            var before = MsgLog.Messages.Length;

            soundManager.PlayAlarm(true, SaAlarmState.Alarm, null);
            soundManager.PlayAlarm(true, SaAlarmState.Alarm, null);
            // Three plays, including one with false, produce one log line naming the file. None of
            // the calls throws.
            soundManager.PlayAlarm(false, SaAlarmState.Alarm, null);

            Assert.Equal(1, MsgLog.Messages.Skip(before).Count(m => m.Key.Contains("PI50AlarmSound.wav")));
        }
    }
}
