using System;
using System.Runtime.InteropServices;

namespace TeldeLor.Api
{
    /// <summary>
    /// ICommunication 1.1 interface, use to communicate with an
    /// ECR/POS-system enabled store unit.
    /// </summary>

    [ComVisible(true), Guid("B6249779-8319-4E83-9F9B-8A46DF51C185"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICommunication_1_1
    {
        /// <summary>
        /// Lists all probable ports available for this computer. Use
        /// with care, as checking all ports happen as background processing
        /// and you could block the computer.
        /// </summary>
        string AvailableUsbConnectedPorts { get; }

        /// <summary>
        /// Returns the Api description for the Api being used
        /// </summary>
        string ApiDescription { get; }

        /// <summary>
        /// Returns the API version for the Api used
        /// </summary>
        string ApiVersion { get; }

        /// <summary>
        /// Currently not sent on to the control unit
        /// </summary>
        [Obsolete("Do not use, the API does not send on this information to the control unit", true)]
        string CashierId { get; set; }

        /// <summary>
        ///	Returns the last successfully connected connection string.
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Returns the last control code issued by the API
        /// </summary>
        string LastControlCode { get; }

        /// <summary>
        /// Returns the last error code from the ICommunication interface
        /// this could be used to determine success or
        /// failure of all non-status calls. To get information on status use
        /// the GetStatus call.
        /// </summary>
        CommunicationResult LastError { get; }

        /// <summary>
        /// Returns the last error description as a string for the above
        /// error code
        /// </summary>
        string LastErrorMessage { get; }

        /// <summary>
        /// Last known status from the store unit
        /// </summary>
        CommunicationStatus LastUnitStatus { get; }

        /// <summary>
        /// This commas separated list of uint-values is retrieved
        /// from the store unit when checking store unit status. More than
        /// one code can be sent from the store unit, multiple codes are
        /// separated by commas. This is a string value, as the Store Unit
        /// may hold more than one StatusCode.
        /// </summary>
        string LastUnitStatusCodeList { get; }

        /// <summary>
        /// Last known extended information from the store unit
        /// </summary>
        int LastExtendedError { get; }

        /// <summary>
        /// Last known unit storage state from the store unit
        /// </summary>
        CommunicationStorage LastStorageStatus { get; }

        /// <summary>
        /// Returns the number of licenses issued and installed into the
        /// store unit.
        /// </summary>
        int LicensesInstalled { get; }

        /// <summary>
        /// Organisation number of the ECR/POS system
        /// </summary>
        string OrganisationNumber { get; }

        /// <summary>
        /// The PosId number of the ECR/POS system
        /// </summary>
        string PosId { get; }

        /// <summary>
        /// Store unit identification number registered
        /// </summary>
        string UnitId { get; }

        /// <summary>
        /// Store unit type registered.
        /// </summary>
        CommunicationUnitType UnitType { get; }

        /// <summary>
        /// Store unit version registered
        /// </summary>
        string UnitVersion { get; }

        /// <summary>
        /// Sends a command to the B2 unit to test the connection, is normally sent on connect.
        /// </summary>
        CommunicationResult TestConnection();

        //-------------------------------------------------------------
        // The following methods contacts the B2 unit and therefore
        // needs an open connection.
        //-------------------------------------------------------------

        /// <summary>
        /// Gets the most recent machine status from the control unit.
        /// </summary>
        [Obsolete("Use CheckStatusEx() instead", false)]
        CommunicationResult CheckStatus();

        /// <summary>
        /// Gets the most recent machine status from the control unit
        /// with a specified organisation number and pos id.
        /// </summary>
        CommunicationResult CheckStatusEx(
            string organisationNo,
             string posId);

        /// <summary>
        /// Close the current connection towards the Store Unit.
        /// All connection information is discarded.
        /// </summary>
        CommunicationResult Close();

        /// <summary>
        /// Connect to a Store Unit, used to connect to a unit without 
        /// associating the connection with a particular organisation 
        /// number nor particular pos id.
        /// </summary>
        /// <param name="connectionString">
        /// Connection parameters to use, eg. 'Port=com4;BaudRate=19200;Parity=odd;
        /// Handshake=Xon/xoff;CharacterSize=7;StopBits=1
        /// </param>
        CommunicationResult Open(
            string connectionString);

        /// <summary>
        /// Registers this ECR/POS-system on the B2 unit, required to 
        /// print receipts. A POS id in the range of 1-999 is allowed
        /// This method shall be called after a suitable connection
        /// have been made
        /// 
        /// WARNING: use this method to register another organisation number
        /// on the already registered POS-id, otherwise strange behaviour
        /// may occur.
        /// </summary>
        [Obsolete("Use *Ex-methods instead", false)]
        CommunicationResult RegisterPos(
            string organisationNumber,
            string posId);

        /// <summary>
        /// Sends a receipt to be worked on. Data includes things like date, total of
        /// the receipt (VAT+total) and the vat situation.
        /// </summary>
        [Obsolete("Use SendReceiptEx() instead")]
        CommunicationResult SendReceipt(
            string dateTime,
            string receiptId,
            CommunicationReceipt receiptType,
            string receiptTotal,
            string negativeTotal,
            string vat1, string vat2, string vat3, string vat4);

        /// <summary>
        /// Sends a receipt with specified organisation and posid
        /// to be worked on. Data includes things like date, total of
        /// the receipt (VAT+total) and the vat situation.
        /// </summary>
        CommunicationResult SendReceiptEx(
            string organisationNumber,
            string posId,           
            string dateTime,
            string receiptId,
            CommunicationReceipt receiptType,
            string receiptTotal,
            string negativeTotal,
            string vat1, string vat2, string vat3, string vat4);

        /// <summary>
        /// Registers an starting receipt, required to create a proper
        /// XML document.
        /// </summary>
        [Obsolete("Use *Ex-methods instead", false)]
        CommunicationResult StartReceipt();
    }
}
