namespace TeldeLor.Api
{
    /// <summary>
    /// Unit type enumeration. Represents the different supported control types.
    /// </summary>
    public enum UnitType
    {
        TypeUnknown = -1, // Type unknown
        TypeA = 0, //  A unit type A
        /// <summary>
        /// Value 1 is skipped, so do not treat these values as contiguous.
        /// </summary>
        TypeMultiUser = 2, // MU unit type. The MU unit has the same interface as the A unit type
        TypeC1 = 3, // Portable cash register unit type C1
        TypeC1F = 4, // Portable cash register unit type C1F
        Simulated = 99 // Unit type for simulated unit
    }
}
