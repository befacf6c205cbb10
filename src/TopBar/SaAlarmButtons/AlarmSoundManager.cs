using System;
using System.Collections.Generic;
using System.Media;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.MenuManagement.TopBar.SaAlarmButtons
{
    /// <summary>
    /// Plays the alarm wave looped while audio is on, the state is Alarm and the alarm list, if
    /// any, has an alarm; stops it otherwise. A call that changes nothing does nothing. The
    /// buttons share one sound channel, so it stops only when no button sounds any more.
    /// </summary>
    public class AlarmSoundManager
    {
        private static readonly List<AlarmSoundManager> Sounding = new List<AlarmSoundManager>();
        private readonly SoundPlayer _player;

        public AlarmSoundManager(string waveFilePath)
        {
            _player = new SoundPlayer(waveFilePath);
        }

        public void PlayAlarm(bool audioIsOn, SaAlarmState state, IAlarmList alarmList)
        {
            var play = audioIsOn && state == SaAlarmState.Alarm && (alarmList == null || alarmList.HasAlarm);
            if (play == Sounding.Contains(this)) return;
            if (play)
            {
                Sounding.Add(this);
                try
                {
                    // Loading first makes a missing file fail here rather than on a player thread.
                    _player.Load();
                    _player.PlayLooping();
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("Could not play the alarm sound " + _player.SoundLocation, e, MessageType.Warning);
                }
            }
            else
            {
                Sounding.Remove(this);
                if (Sounding.Count == 0) _player.Stop();
            }
        }
    }
}
