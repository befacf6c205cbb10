// Stand-in for the maker's Lornevia.CommonAndInterfaces state persistence flags (the real library is not available).
using System;

namespace Lornevia.CommonAndInterfaces.Interop.PersistState
{
    /// <summary>
    /// Bits of the persistStateFlag handed to LoadState_r and SaveState_r.
    /// </summary>
    [Flags]
    public enum PersistStateFlags
    {
        /// <summary>
        /// Restore the factory defaults instead of the stored state.
        /// </summary>
        PersistFactoryDefault = 1,

        /// <summary>
        /// The client objects are being constructed.
        /// </summary>
        constructClientObjects = 2
    }
}
