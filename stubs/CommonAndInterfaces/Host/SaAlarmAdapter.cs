// Stand-in for the host's SA alarm adapter (the real host is not available).
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Host
{
    /// <summary>
    /// Track, object and bottom alarm settings as the host sets them; each setter raises its
    /// event with the new value.
    /// </summary>
    public class SaAlarmAdapter : ISaAlarmAdapter
    {
        private bool _audioAlarmForTracksIsOn;
        private SaAlarmState _trackAlarmState = SaAlarmState.Enabled;
        private double _trackAlarmLimit;
        private bool _audioAlarmForObjectsIsOn;
        private SaAlarmState _objectAlarmState = SaAlarmState.Enabled;
        private double _objectAlarmLimit;
        private bool _audioAlarmForBottomsIsOn;
        private SaAlarmState _bottomAlarmState = SaAlarmState.Enabled;
        private double _bottomAlarmVerticalLimit;
        private double _bottomAlarmHorizontalLimit;

        public event Action<SaAlarmState> OnTrackAlarmState;
        public event Action<double> OnTrackAlarmLimit;
        public event Action<bool> OnTrackAlarmAudioOn;
        public event Action<SaAlarmState> OnObjectAlarmState;
        public event Action<double> OnObjectAlarmLimit;
        public event Action<bool> OnObjectAlarmAudioOn;
        public event Action<SaAlarmState> OnBottomAlarmState;
        public event Action<double> OnBottomAlarmVerticalLimit;
        public event Action<double> OnBottomAlarmHorizontalLimit;
        public event Action<bool> OnBottomAlarmAudioOn;

        public bool AudioAlarmForTracksIsOn
        {
            get { return _audioAlarmForTracksIsOn; }
            set { _audioAlarmForTracksIsOn = value; OnTrackAlarmAudioOn?.Invoke(value); }
        }

        public SaAlarmState TrackAlarmState
        {
            get { return _trackAlarmState; }
            set { _trackAlarmState = value; OnTrackAlarmState?.Invoke(value); }
        }

        public double TrackAlarmLimit
        {
            get { return _trackAlarmLimit; }
            set { _trackAlarmLimit = value; OnTrackAlarmLimit?.Invoke(value); }
        }

        public bool AudioAlarmForObjectsIsOn
        {
            get { return _audioAlarmForObjectsIsOn; }
            set { _audioAlarmForObjectsIsOn = value; OnObjectAlarmAudioOn?.Invoke(value); }
        }

        public SaAlarmState ObjectAlarmState
        {
            get { return _objectAlarmState; }
            set { _objectAlarmState = value; OnObjectAlarmState?.Invoke(value); }
        }

        public double ObjectAlarmLimit
        {
            get { return _objectAlarmLimit; }
            set { _objectAlarmLimit = value; OnObjectAlarmLimit?.Invoke(value); }
        }

        public bool AudioAlarmForBottomsIsOn
        {
            get { return _audioAlarmForBottomsIsOn; }
            set { _audioAlarmForBottomsIsOn = value; OnBottomAlarmAudioOn?.Invoke(value); }
        }

        public SaAlarmState BottomAlarmState
        {
            get { return _bottomAlarmState; }
            set { _bottomAlarmState = value; OnBottomAlarmState?.Invoke(value); }
        }

        public double BottomAlarmVerticalLimit
        {
            get { return _bottomAlarmVerticalLimit; }
            set { _bottomAlarmVerticalLimit = value; OnBottomAlarmVerticalLimit?.Invoke(value); }
        }

        public double BottomAlarmHorizontalLimit
        {
            get { return _bottomAlarmHorizontalLimit; }
            set { _bottomAlarmHorizontalLimit = value; OnBottomAlarmHorizontalLimit?.Invoke(value); }
        }
    }
}
