namespace TeldeLor.Api
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Error codes associated with a <see cref="CommunicationException"/>
    /// </summary>
    [ComVisible(true), Guid("20F12CE5-5BEE-45A7-9790-1C928CF5811C")]
    public enum CommunicationExtendedError
    {
        /// <summary>
        /// No error
        /// </summary>
        ENone = 0,
        /// <summary>
        /// Invalid Communication LRC (initial calculated LRC)
        /// </summary>
        EInvalidLrc = 1,
        /// <summary>
        /// Unknown Message Type
        /// </summary>
        EUnknownMessageType = 2,
        /// <summary>
        /// Invalid Sequence
        /// </summary>
        EInvalidSequence = 4,
        /// <summary>
        /// Unit Not Operational
        /// </summary>
        EUnitNotOperational = 6,
        /// <summary>
        /// Invalid POS Id
        /// </summary>
        EInvalidPosId = 7,
        /// <summary>
        /// The expected API returned a null result from the method invoked
        /// </summary>
        ENullResult = 100,
        /// <summary>
        /// Cannot call <see cref="IFuelingApi.GetActiveTransaction"/> when <see cref="ModeType.Enabled"/>
        /// </summary>
        ECannotCall = 101,
        /// <summary>
        /// Closing client failed
        /// </summary>
        ECloseFail = 102,
        /// <summary>
        /// Cannot perform the requested action because the supervisor has the pump under lock
        /// </summary>
        ESupervisorLock = 103,
        /// <summary>
        /// Failed to communicate information
        /// </summary>
        ESendDataFail = 104,
        /// <summary>
        /// Invalid Message Communication LRC (second LRC calculated independently)
        /// </summary>
        EMsgComInvalidLrc = 300,
        /// <summary>
        /// Invalid Message Communication Length
        /// </summary>
        EMsgComInvalidLen = 301,
        /// <summary>
        /// Message Communication has too few parameters
        /// </summary>
        EMsgComFewParameters = 302,
        /// <summary>
        /// Message Communication Not Expected
        /// </summary>
        EMsgComNotExpected = 303,
        /// <summary>
        /// Message Communication Not Complete
        /// </summary>
        EMsgComNotComplete = 304,
        /// <summary>
        /// Message Communication Failure
        /// </summary>
        EMsgComFailure = 305,
        /// <summary>
        /// Message Communication Failure on re-opening
        /// </summary>
        EMsgComReopenFailure = 306,
        /// <summary>
        /// Unexpected response from the unit
        /// </summary>
        EUnexpectedResponseFromUnit = 396,
        /// <summary>
        /// Could not parse the response from the unit
        /// </summary>
        ECouldNotParseResponseFromUnit = 397,
        /// <summary>
        /// The identity request failed after receipt of a serial message
        /// </summary>
        EIdentityRequestAfterReceiptFailed = 398,
        /// <summary>
        /// Sync of the Serial port activity failed
        /// </summary>
        EComSyncFailed = 399,
        /// <summary>
        /// Authentication failed with the POS <see cref="Common.POS_AUTH_FAIL"/>
        /// </summary>
        EAuthenticationError = 403,
        /// <summary>
        /// Communication failed with an <see cref="IOException"/>
        /// </summary>
        EIoException = 800,
        /// <summary>
        /// Communication failed with an <see cref="UnauthorizedAccessException"/>
        /// </summary>
        EAccessException = 801,
        /// <summary>
        /// Communication failed with another exception
        /// </summary>
        EException = 802,
        /// <summary>
        /// The ssl certificate provided by the server was invalid
        /// </summary>
        EInvalidSslCertificate = 900,
        /// <summary>
        /// Could not parse the response from the server
        /// </summary>
        ECouldNotParseServerResponse = 901,
        /// <summary>
        /// Unexpected response from the server
        /// </summary>
        EUnexpectedServerResponse = 902,
        /// <summary>
        /// The server could not handle the data passed through for the given request
        /// </summary>
        EServerCouldNotHandleRequest = 903,
        /// <summary>
        /// Communication failed with a <see cref="WebException"/> that had a <see cref="WebExceptionStatus"/> not currently handled
        /// </summary>
        EUnrecognizedFault = 904,
        /// <summary>
        /// The server could not route the message for the requested pump.  The systemid/posid are probably incorrect in it's routing information
        /// </summary>
        EServerCouldNotRouteMessage = 907,
        /// <summary>
        /// Server could not communicate with the unit
        /// </summary>
        EServerCouldNotCommunicateWithUnit = 999,
    }
}
