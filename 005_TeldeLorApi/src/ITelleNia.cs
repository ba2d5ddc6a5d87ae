using System;
using TeldeLor.Api.Interfaces;

namespace TeldeLor.Api
{
    /// <summary>
    /// Interface to communicate with the USBCaseCtrl ECR interface. 
    /// </summary>
    public interface ITelleNia : IDisposable
    {
        /// <summary>
        /// Gets a friendly description of the api used
        /// </summary>
        string ApiDescription { get; }

        /// <summary>
        /// Gets the version number of the XML API
        /// </summary>
        string ApiVersion { get; }

        /// <summary>
        /// Gets the informatino about the connection the API has opend.
        /// </summary>
        ConnectionInfoBase ConnectionInfo { get; }

        /// <summary>
        /// Is connection open with device
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Gets the status information from the control unit for the given organization number and POS ID combination.
        /// </summary>
        /// <param name="organisationNumber">The organisation number.</param>
        /// <param name="posId">The POS id.</param>
        /// <returns>The status information returned by the unit.</returns>
        UnitStatusInformation GetUnitStatusInformation(string organisationNumber, string posId);

        /// <summary>
        /// Opens the connection to the control unit using the specified connection information.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        void Open(ConnectionInfoBase connectionInfo);

        /// <summary>
        /// Closes the connection to the control unit.
        /// </summary>
        void Close();

        /// <summary>
        /// Sends a receipt to be to the unit.
        /// </summary>
        /// <param name="receiptData">The receipt data to send.</param>
        /// <returns>Information about the result of the send operation.</returns>
        SendReceiptResult SendReceipt(ReceiptData receiptData);

        /// <summary>
        /// Sends a test message to the control unit to ensure the communication works.
        /// </summary>
        void TestConnection();
    }
}
