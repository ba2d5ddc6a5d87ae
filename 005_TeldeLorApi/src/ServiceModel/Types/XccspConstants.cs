namespace TeldeLor.Api.ServiceModel.Types
{
    /// <summary>
    /// Names shared by every XCCSP message.
    /// </summary>
    public static class XccspConstants
    {
        /// <summary>
        /// XML namespace of the envelope and of every request and response element.
        /// </summary>
        public const string Namespace = "urn:teldelor:xccsp";

        /// <summary>
        /// Root element of a request or response body.
        /// </summary>
        public const string EnvelopeElement = "Envelope";
    }
}
