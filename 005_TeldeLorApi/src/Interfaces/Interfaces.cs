using System;
using TeldeLor.Api.Http;
using TeldeLor.Api.ServiceModel.Types;

namespace TeldeLor.Api.Interfaces
{
    /// <summary>
    /// Interface for a communicator. Handles all communication with a store unit.
    /// </summary>
    internal interface ICommunicator : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the communicator has an open connection.
        /// </summary>
        /// <value>
        /// <c>true</c> if the communicator has an open connection; otherwise, <c>false</c>.
        /// </value>
        bool IsOpen { get; }

        /// <summary>
        /// Refreshes the status of the connected port.
        /// </summary>
        void CheckPortStatus();

        /// <summary>
        /// Opens a connection using the specified connection information.
        /// </summary>
        /// <param name="connectionInfo">Connection information.</param>
        void Open(ComConnectionInfo connectionInfo);

        /// <summary>
        /// Closes the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Reads a response from the store unit.
        /// </summary>
        /// <returns>The response text reacived.</returns>
        string ReadResponse();

        /// <summary>
        /// Sends a message to the store unit.
        /// </summary>
        /// <param name="message">The message to send.</param>
        void SendMessage(string message);

        /// <summary>
        /// Sends a message to the store unit and then reads the response.
        /// </summary>
        /// <param name="message">The message text.</param>
        /// <returns>The response text returned by the unit.</returns>
        string SendMessageReadResponse(string message);
    }

    /// <summary>
    /// Factory for communitors
    /// </summary>
    internal interface ICommunicatorFactory
    {
        /// <summary>
        /// Creates a new communicator instance
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        /// <returns>The created communicator.</returns>
        ICommunicator Create(ILogger logger);
    }

    /// <summary>
    /// Factory to create ITelleNia instances.
    /// </summary>
    internal interface ITelleNiaFactory
    {
        /// <summary>
        /// Creates an ITelleNia instance.
        /// </summary>
        /// <returns>The created ITelleNia instance.</returns>
        ITelleNia Create();
    }

    /// <summary>
    /// Http client for communication with the unit.
    /// </summary>
    internal interface IHttpClient : IDisposable
    {
        /// <summary>
        /// Sends an Http request.
        /// </summary>
        /// <param name="xml">The request body.</param>
        /// <returns>The received response.</returns>
        HttpResponse Post(string xml);

        /// <summary>
        /// Closes the Http client connection.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Factory for creating HttpClient instances.
    /// </summary>
    internal interface IHttpClientFactory
    {
        /// <summary>
        /// Creates an IHttpClient instance.
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        /// <param name="connectionInfo">Http connection info containing url, keep alive time etc.</param>
        /// <returns>The created IHttpClient instance.</returns>
        IHttpClient Create(ILogger logger, TcpConnectionInfo connectionInfo);
    }

    /// <summary>
    /// Provides TelleNia unit commands.
    /// </summary>
    internal interface IUnit : IDisposable
    {
        /// <summary>
        /// Checks the current unit status.
        /// </summary>
        void CheckCommunicationStatus();

        /// <summary>
        /// Gets a value indicating whether the unit communication is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if the unit communication is open; otherwise, <c>false</c>.
        /// </value>
        bool IsOpen { get; }

        /// <summary>
        /// Opens the connection to the unit using the specified connection information.
        /// </summary>
        /// <param name="connectionInfo">Information about how to communicate with the unit.</param>
        void Open(ConnectionInfoBase connectionInfo);

        /// <summary>
        /// Gets unit status information for a specific combination of organisation number and Pos ID.
        /// </summary>
        /// <param name="organisationNumber">The organisation number.</param>
        /// <param name="posId">The POS ID.</param>
        /// <returns>The unit status information for the specific organisation number and POS ID.</returns>
        UnitStatusInformation GetUnitStatusInformation(string organisationNumber, string posId);

        /// <summary>
        /// Sends a receipt to the unit.
        /// </summary>
        /// <param name="receipt">The receipt to send.</param>
        /// <returns>Information about the send receipt operation.</returns>
        SendReceiptResult SendReceipt(ReceiptData receipt);

        /// <summary>
        /// Closes the connection to the unit.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Factory for creating IUnit instances.
    /// </summary>
    internal interface IUnitFactory
    {
        /// <summary>
        /// Creates an instance of IUnit.
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        /// <param name="connectionInfo">Information about how to communicate with the unit.</param>
        /// <returns>A newly created IUnit instance.</returns>
        IUnit Create(ILogger logger, ConnectionInfoBase connectionInfo);
    }

    /// <summary>
    /// A communicator that communicates with the store unit using the XML protocol.
    /// </summary>
    internal interface IXccspCommunicator : IDisposable
    {
        /// <summary>
        /// Sends a status request.
        /// </summary>
        /// <param name="organisationNumber">The organisation number.</param>
        /// <param name="posId">The POS ID.</param>
        /// <returns>The received response.</returns>
        XccspStatusResponse SendStatusRequest(string organisationNumber, string posId);

        /// <summary>
        /// Sends a register receipt request.
        /// </summary>
        /// <param name="receiptData">The receipt data.</param>
        /// <returns>The received response.</returns>
        XccspRegisterResult RegisterReceipt(ReceiptData receiptData);
    }
}
