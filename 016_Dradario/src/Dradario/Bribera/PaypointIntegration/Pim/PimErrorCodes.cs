namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// Values are explicit: 0 is success, 100 to 156 are interface and communication errors, and
    /// 500 and up are extended-application errors. Gaps such as 131 to 143 have no member, so new
    /// codes must keep explicit numbers.
    /// </summary>
    internal enum PimErrorCodes
    {
        Ok = 0,                             //!< No error
        ComPortNotFound = 100,              //!< The Communication port does not exist
        ComOpenError = 101,
        ComSetupError = 102,
        ComDcbError = 103,
        ComStateError = 104,
        ComMaskError = 105,
        ComThreadError = 106,
        ComNotInited = 107,
        IllegalAppVersion = 108,
        ComInitBeforeError = 109,
        /// <summary>
        /// The bank-mode codes 110, 114 and 128 state when Close, StartTransaction and
        /// CancelRequest are refused.
        /// </summary>
        CloseWhenInBankMode = 110,
        IllegalTransactionType = 111,
        IllegalModeValue = 112,
        IllegalAmount = 113,
        CannotStartTransWhenInBankMode = 114,
        IllegalAdminCode = 115,
        CancelSentBeforeThisTransaction = 116,//!< CANCEL or REQUIRE_ERROR_LOG command was sent after last transaction/support command(s) that is/are considered invalid
        NoResponseOnPreviousRequest = 117,
        IllegalComPort = 118,
        ProtocolNotInited = 119,
        ComSendError = 120,
        ComOverlResError = 121,
        ComReadError = 122,
        ComBreakError = 123,
        AckTimeout = 124,
        NackMaxRetries = 125,
        TechnicalError = 126,
        IoError = 127,
        CancelWhenNotInBankMode = 128,
        ComHostThreadError = 129,
        HostNotInited = 130,
        /// <summary>
        /// This is the only code between 131 and 146.
        /// </summary>
        TerminalBusy = 144,
        IllegalIpAddress = 147,             //!< The Ip-address entered by start admin was wrong
        IllegalAdditionalTransactionData = 150,//!< The ECR could not attach the additional transaction data before sending it
        DeleteAuthorisationDataNotSet = 151,
        ErrorInManualCardData = 152,        //!< Might be due to wrong length or included extra white spaces (on PAYware Connect)
        IllegalInputFormat = 153,           //!< Format of amount is wrong, check for thousand separators
        UsbComNotFound = 155,               //!< The communication PortName was not found. The correct name of the USB port in use may be retrieved with the GET_USB_PORT command
        ComponentIsOpen = 156,              //!< Not allowed to close nor change IP or COM settings after the POS interface is open unless BANK_OPERATION (default) config flag is set
        /// <summary>
        /// Codes from 500 up come from the extended application, not the terminal protocol.
        /// </summary>
        ExtApplicationException = 500,      //!< An execption from an extended application
        ExtNoTransactionToReverse = 501     //!< Could not reverse the previous transaction
    }
}
