// Stand-in for the maker's Lornevia.CommonAndInterfaces position objects adapter contract (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Tells which position objects (tracks) enter and leave alarm; each event carries the object id.
    /// </summary>
    public interface IPositionObjectsAdapter
    {
        event Action<int> OnObjectEnteredAlarm;
        event Action<int> OnObjectLeftAlarm;
    }
}
