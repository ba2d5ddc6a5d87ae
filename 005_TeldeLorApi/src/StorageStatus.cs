namespace TeldeLor.Api
{
    /// <summary>
    /// Represents the control unit storage status.
    /// </summary>
    public enum StorageStatus
    {
        /// <summary>
        /// Unknown is -1, keeping Ok at 0; CommunicationStorage casts these values for COM.
        /// </summary>
        Unknown = -1, // Storage status unknown
        Ok = 0, // Storage is Ok, we can write permanently to the Store Unit
        High = 1, // Storage higher limit reached. No print is blocked but printing time is prolonged.
        Full = 2 // No more storage space available, print is blocked until up-time has been performed
    }
}
