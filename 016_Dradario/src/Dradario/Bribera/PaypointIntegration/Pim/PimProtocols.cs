namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// PIM protocols
    /// </summary>
    internal enum PimProtocols
    {
        /// <summary>
        /// Numbering starts at 1, so default(PimProtocols) is 0 and matches no member.
        /// </summary>
        Paypoint = 1,
        Sofie,
        Ethernet
    }
}
