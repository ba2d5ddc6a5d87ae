using System;
using System.Runtime.InteropServices;

namespace TeldeLor.Api
{
    /// <summary>
    /// The unit can be in three different states
    /// </summary>
    [ComVisible(true)]
    [Guid("DECD17BA-D470-4D06-B966-32DE5384EE70")]
    public enum CommunicationStorage
    {
        /// <summary>
        /// Storage status unknown
        /// </summary> 
        STORAGE_STATUS_UNKNOWN = (int)StorageStatus.Unknown,

        /// <summary>
        /// Storage is Ok, we can write permanently to the Store Unit
        /// </summary>
        STORAGE_STATUS_OK = (int)StorageStatus.Ok,

        /// <summary>
        /// Storage higher limit reached. No print is blocked but printing time
        /// is prolonged.
        /// </summary>
        STORAGE_STATUS_HIGH = (int)StorageStatus.High,

        /// <summary>
        /// No more storage space available, print is blocked until up-time
        /// has been performed
        /// </summary>
        STORAGE_STATUS_FULL = (int)StorageStatus.Full
    }
}
