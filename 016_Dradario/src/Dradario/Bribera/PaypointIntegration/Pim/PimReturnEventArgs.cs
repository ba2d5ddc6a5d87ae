/*
 * Event data for PimDotNet.Return. The full constructor bundles the result, accumulator, issuer id
 * and local mode text into a LocalModeData and keeps both print texts.
 */
using System;
using Dradario.Bribera.PaypointIntegration.DataModel;
using PAYPOINTAPILib;

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    internal class PimReturnEventArgs : EventArgs
    {
        public LocalModeData LocalModeData { get; private set; }
        public string PrintNormal { get; private set; }
        public string PrintSignature { get; private set; }

        public PimReturnEventArgs(int result, int accumulator, short issuerId, string localModeData, string normalPrint,
            string signaturePrint)
        {
            LocalModeData = new LocalModeData(result, accumulator, issuerId, localModeData);
            PrintNormal = normalPrint;
            PrintSignature = signaturePrint;
        }

        /// <summary>
        /// Builds LocalModeData from the code alone and leaves PrintSignature null.
        /// </summary>
        public PimReturnEventArgs(int errorCode)
        {
            LocalModeData = new LocalModeData(errorCode);
            PimErrorCodes errorInfo = (PimErrorCodes)errorCode;
            // Enum ToString gives the member name, or the plain number when the code matches no
            // named member, so an undefined code 999 yields "Error: 999".
            PrintNormal = "Error: " + errorInfo.ToString();
        }
    }
}
