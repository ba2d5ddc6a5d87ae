namespace Dradario.Bribera.PaypointIntegration.DataModel
{
    /// <summary>
    /// StartLoggin connection types
    /// </summary>
    public enum ConnectionTypeEnum
    {
        /// <summary>
        /// Usb is 0 and therefore the default. Connect receives one of these together with its data
        /// string.
        /// </summary>
        Usb,
        Ethernet,
        Serial
    }
}
