namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// Used when calling SetAdminData
    /// </summary>
    internal enum PimAdminDataTypes
    {
        TokenData = '0',
        /// <summary>
        /// Values are chars: TerminalPrintText is '1' and VasData '2'.
        /// </summary>
        TerminalPrintText,
        VasData
    }
}
