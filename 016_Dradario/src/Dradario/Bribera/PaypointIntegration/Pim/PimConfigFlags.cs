/*
 * Bit flags that can be OR-ed together for SetOptConfig; for example, UseIpProtocol |
 * SuppressCutMessage gives 0x000C.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    using System;

    /// <summary>
    /// SetOptConfig configuration
    /// </summary>
    [Flags]
    internal enum PimConfigFlags
    {
        RetailerNameAlwaysPrinted = 0x0001,
        UseSofieProtocol = 0x0002,
        UseIpProtocol = 0x0004,
        SuppressCutMessage = 0x0008,
        Multiterminal = 0x0010
    }
}
