using System;
using System.Runtime.InteropServices;

namespace TeldeLor.Api
{
    /// <summary>
    /// Unit type enumeration
    /// </summary>
    [ComVisible(true)]
    [Guid("EEC89600-7630-4F63-8DED-D2031534B08A")]
    public enum CommunicationUnitType
    {
        /// <summary>
        /// Type unknown
        /// </summary>
        UNIT_TYPE_UNKNOWN = (int)UnitType.TypeUnknown,

        /// <summary>
        /// A unit type A
        /// </summary>
        UNIT_TYPE_A = (int)UnitType.TypeA,

        /// <summary>
        /// MU unit type
        /// The MU unit has the same interface as the A unit type
        /// </summary>
        UNIT_TYPE_MU = (int)UnitType.TypeMultiUser,

        /// <summary>
        /// Portable cash register unit type C1
        /// </summary>
        UNIT_TYPE_C1 = (int)UnitType.TypeC1,

        /// <summary>
        /// Portable cash register unit type C1F
        /// </summary>
        UNIT_TYPE_C1_F = (int)UnitType.TypeC1F,

        /// <summary>
        /// Unit type for simulated unit
        /// </summary>
        UNIT_TYPE_SIMULATED = (int)UnitType.Simulated
    }
}
