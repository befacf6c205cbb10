// Stand-in for the maker's Lornevia.CommonAndInterfaces SA alarm adapter contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Current track, object and bottom alarm settings; each event carries the new value.
    /// </summary>
    public interface ISaAlarmAdapter
    {
        bool AudioAlarmForTracksIsOn { get; }
        SaAlarmState TrackAlarmState { get; }
        double TrackAlarmLimit { get; }
        event Action<SaAlarmState> OnTrackAlarmState;
        event Action<double> OnTrackAlarmLimit;
        event Action<bool> OnTrackAlarmAudioOn;

        bool AudioAlarmForObjectsIsOn { get; }
        SaAlarmState ObjectAlarmState { get; }
        double ObjectAlarmLimit { get; }
        event Action<SaAlarmState> OnObjectAlarmState;
        event Action<double> OnObjectAlarmLimit;
        event Action<bool> OnObjectAlarmAudioOn;

        bool AudioAlarmForBottomsIsOn { get; }
        SaAlarmState BottomAlarmState { get; }
        double BottomAlarmVerticalLimit { get; }
        double BottomAlarmHorizontalLimit { get; }
        event Action<SaAlarmState> OnBottomAlarmState;
        event Action<double> OnBottomAlarmVerticalLimit;
        event Action<double> OnBottomAlarmHorizontalLimit;
        event Action<bool> OnBottomAlarmAudioOn;
    }
}
