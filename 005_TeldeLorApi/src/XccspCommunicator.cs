/*
 * Sends status requests and receipt registrations to a server as XML envelopes over an HTTP
 * client, and turns HTTP statuses and server faults into CommunicationException. Each public call
 * builds a request (cached for status, converted for receipts), posts it through SendXmlToServer
 * and then switches on the response envelope's Type. GetErrorFromException decides which failures
 * end the retry loops: argument and communication exceptions escape at once, while other failures
 * are logged and counted. The receipt counter and the cached status XML persist between calls, and
 * Dispose releases the HTTP client created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TeldeLor.Api.Http;
using TeldeLor.Api.Interfaces;
using TeldeLor.Api.ServiceModel.Types;

namespace TeldeLor.Api
{
	internal class XccspCommunicator : IXccspCommunicator, IDisposable
	{
		private const string LogTag = "XccspCommunicator";
		/// <summary>
		/// The two loops count this differently: SendStatusRequest makes at most 2 attempts in all,
		/// while RegisterReceipt stops only after 3 counted errors.
		/// </summary>
		private const int MaxErrorRetries = 2;
		private const int MaxBusyRetries = 5;
		private const int BusyDelayInMs = 1000;

		/// <summary>
		/// Incremented once per RegisterReceipt call and sent as the receipt's SerialNo, so the
		/// first receipt carries 1 and every retry of a call reuses that call's number.
		/// </summary>
		private uint _receiptCounter;
		private readonly IHttpClient _httpClient;
		private readonly ILogger _logger;
		
		/// <summary>
		/// These two ids are the key for _cachedStatusRequestXml; the XML is rebuilt only when
		/// either id changes.
		/// </summary>
		private string _lastStatusOrganisationNumber;
		private string _lastStatusPosId;
		private string _cachedStatusRequestXml;
		private bool _disposed;

		/// <summary>
		/// The HTTP client is created here for the given connection and is owned by this instance
		/// until Dispose.
		/// </summary>
		public XccspCommunicator(ILogger logger, IHttpClientFactory clientFactory, TcpConnectionInfo connectionInfo)
		{
			_logger = logger;
			_httpClient = clientFactory.Create(logger, connectionInfo);			
		}

		/// <summary>
		/// Only non-communication failures, such as a null envelope or an IOException, reach the
		/// retry; faults, unexpected types and HTTP errors surface as CommunicationException and
		/// escape on the first attempt.
		/// </summary>
		public XccspStatusResponse SendStatusRequest(string organisationNumber, string posId)
		{
			CheckDisposed();

			var retryCount = 0;
			var errMessage = String.Empty;
			do
			{
			    try
			    {
			        var xmlResponse = SendStatusRequestToServer(organisationNumber, posId);

			        if (xmlResponse == null)
			            throw new Exception("Internal error, response was null");
			            
					var responseType = xmlResponse.Type;
			        switch (responseType)
			        {
			            case "StatusResponse":
			                return xmlResponse.GetResponseData<XccspStatusResponse>();
			            case "Fault":
			                var xmlFault = xmlResponse.GetResponseData<XccspFault>();
			                // ThrowExceptionBasedOnFault throws for every code, so a fault never
			                // falls through to another attempt; code 97 here fails at once rather
			                // than waiting as RegisterReceipt does.
			                ThrowExceptionBasedOnFault(xmlFault);
			                break;
						default:
							throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EUnexpectedServerResponse,
														   String.Format("Unexpected response type '{0}' returned from server during status request", 
														   				 responseType));
			        }
			    }
			    catch (Exception exc)
				{
					errMessage = GetErrorFromException(exc);
					_logger.Error(LogTag, "SendStatusRequest failed: {0}", errMessage);
					
					// With MaxErrorRetries at 2, a second counted failure ends the loop and the
					// last message becomes the IO exception text.
					retryCount++;
					
				}
			} while (retryCount < MaxErrorRetries);

			throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EIoException, errMessage);

		}

	    /// <summary>
	    /// Maps a server fault code to an exception; unknown codes become EUnrecognizedFault, and
	    /// 97 (busy) is handled before this only by RegisterReceipt.
	    /// </summary>
	    private static void ThrowExceptionBasedOnFault(XccspFault fault)
	    {
		    switch (fault.Code)
		    {
			    case 2:
					throw new CommunicationException(CommunicationResult.RC_E_INTERNAL_API_ERROR, CommunicationExtendedError.EServerCouldNotHandleRequest, fault.Message);
			    case 3:
					if (fault.ShortMessage == "Access denied")
						throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EAuthenticationError, "Access denied");
					// An ArgumentException is rethrown unchanged by GetErrorFromException, so this
					// code-3 fault reaches the caller as an argument error, not a
					// CommunicationException.
					throw new ArgumentException(fault.Message, "(unknown)");
				case 6:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE, CommunicationExtendedError.EUnitNotOperational, fault.Message);
				case 7:
					throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EServerCouldNotRouteMessage, fault.Message);
			    case 9:
					throw new CommunicationException(CommunicationResult.RC_E_LICENSE_EXCEEDED, fault.Message);
			    case 98:
					throw new CommunicationException(CommunicationResult.RC_E_SERVER_INTERNAL_ERROR, fault.Message);
			    case 97:
					throw new CommunicationException(CommunicationResult.RC_E_SERVER_BUSY, fault.Message);
			    case 99:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE, CommunicationExtendedError.EServerCouldNotCommunicateWithUnit, fault.Message);
				default:
					throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EUnrecognizedFault, fault.Message);
			}
					
		}

		private XccspResponseEnvelope SendStatusRequestToServer(string organisationNumber, string posId)
		{
			try
			{
				// A null id never matches the cache, so a call with a null id rebuilds the request
				// every time.
				if (_lastStatusOrganisationNumber == null ||
				    _lastStatusPosId == null ||
				    _lastStatusOrganisationNumber != organisationNumber ||
				    _lastStatusPosId != posId)
				{

					var xccspStatusRequest = XccspStatusRequest.Create(organisationNumber, posId);
					_lastStatusOrganisationNumber = organisationNumber;
					_lastStatusPosId = posId;
					_cachedStatusRequestXml = XccspRequestEnvelope.Create(xccspStatusRequest).ToString();
				}
			}
			catch (Exception exc)
			{
				// Errors while building the request, for example from invalid ids, are reported as
				// internal API errors.
				throw new CommunicationException(CommunicationResult.RC_E_INTERNAL_API_ERROR, exc.Message);
			}

			return SendXmlToServer(_cachedStatusRequestXml);
		}

		private XccspResponseEnvelope SendXmlToServer(string xml)
		{
			try
			{
				// Any status other than OK throws; for the server error and default cases the
				// numeric HTTP code is cast into the extended error, so a 503 carries 503 there.
				var response = _httpClient.Post(xml);
				switch (response.StatusCode)
				{
					case System.Net.HttpStatusCode.OK:
						return response.Envelope;
					case System.Net.HttpStatusCode.Unauthorized:
						throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EAuthenticationError, "Bad username or password");
					case System.Net.HttpStatusCode.Forbidden:
						throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EAuthenticationError, "Forbidden");
					case System.Net.HttpStatusCode.InternalServerError:
						throw new CommunicationException(CommunicationResult.RC_E_SERVER_INTERNAL_ERROR, (CommunicationExtendedError)response.StatusCode, "Server internal error");

					default:
						throw new CommunicationException(CommunicationResult.RC_E_SERVER_INTERNAL_ERROR, (CommunicationExtendedError)response.StatusCode, String.Format("http response {0}", (int)response.StatusCode));
				}
			}
			catch (FormatException e)
			{
				// A FormatException raised while posting or reading the reply is reported as a
				// response that could not be parsed.
				throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.ECouldNotParseServerResponse, e.Message);
			}
		}



		private XccspResponseEnvelope SendReceiptToServer(bool isFirstCall, uint receiptCounter, XccspReceipt xccspReceipt)
		{
			// Both fields are written into the caller's receipt object before each send, so
			// retries reuse the same object with updated flags.
			xccspReceipt.IsNewSession = isFirstCall;
			xccspReceipt.SerialNo = receiptCounter;
			var requestEnvelope = XccspRequestEnvelope.Create(xccspReceipt);
			string receiptXml;
			try
			{
				receiptXml = requestEnvelope.ToString();
			}
			catch (Exception exc)
			{
				throw new CommunicationException(CommunicationResult.RC_E_INTERNAL_API_ERROR, exc.Message);
			}

			return SendXmlToServer(receiptXml);

		}

		/// <summary>
		/// Expects "percentage;amount", so "25;12.50" gives "25" and "12.50"; a string without ';'
		/// makes utspTokens[1] throw IndexOutOfRangeException.
		/// </summary>
		private static XccspReceiptVat VatStringToXccspReceiptVat(int vatClass, string vatString)
		{
			var utspTokens = vatString.Split(';');
			var xccspReceiptVat = new XccspReceiptVat();
			xccspReceiptVat.Class = vatClass;
			xccspReceiptVat.PercentageString = utspTokens[0];
			xccspReceiptVat.AmountString = utspTokens[1];
			return xccspReceiptVat;
		}


		private static XccspReceipt CcspReceiptToXccspReceipt(ReceiptData ccspReceipt)
		{
			// Each non-null Vat1..Vat4 keeps its own class number, so with only Vat3 set the list
			// holds one entry of class 3; with none set it is empty.
			var xccspVatList = new List<XccspReceiptVat>();
			
			// Building vat array (if any vat)

			if (ccspReceipt.Vat1 != null)
				xccspVatList.Add(VatStringToXccspReceiptVat(1, ccspReceipt.Vat1));
			if (ccspReceipt.Vat2 != null)
				xccspVatList.Add(VatStringToXccspReceiptVat(2, ccspReceipt.Vat2));
			if (ccspReceipt.Vat3 != null)
				xccspVatList.Add(VatStringToXccspReceiptVat(3, ccspReceipt.Vat3));
			if (ccspReceipt.Vat4 != null)
				xccspVatList.Add(VatStringToXccspReceiptVat(4, ccspReceipt.Vat4));

			var xccspReceipt = new XccspReceipt();
			xccspReceipt.DateTimeString = ccspReceipt.DateTime;
			xccspReceipt.ReceiptIdString = ccspReceipt.ReceiptId;

			xccspReceipt.PosId = ccspReceipt.PosId;
			xccspReceipt.OrgNo = ccspReceipt.OrganisationNumber;

			xccspReceipt.ReceiptTotalString = ccspReceipt.ReceiptTotal;
			xccspReceipt.NegativeTotalString = ccspReceipt.NegativeTotal;
			xccspReceipt.ReceiptTypeString = ccspReceipt.ReceiptType;
			xccspReceipt.VatList = xccspVatList.ToArray();

			return xccspReceipt;
		}



		public XccspRegisterResult RegisterReceipt(ReceiptData receiptData)
		{
			CheckDisposed();

			if (receiptData == null)
				throw new ArgumentNullException("receiptData");

			var nErrorCount = 0;
			var nBusyCount = 0;
			var errMessage = "";
			// The counter is advanced before sending, so a failed registration still uses up its
			// serial number.
			_receiptCounter++;
			var firstCall = true;
			// Conversion runs outside the try, so a malformed VAT string ends the call directly
			// without retries.
			var xccspReceipt = CcspReceiptToXccspReceipt(receiptData);
			do
			{
				try
				{
					var xmlResponse = SendReceiptToServer(firstCall, _receiptCounter, xccspReceipt);
					if (xmlResponse == null)
						throw new Exception("Internal error, response was null");

					var responseType = xmlResponse.Type;
					switch (responseType)
					{
						case "RegisterReceiptResponse":
							return xmlResponse.GetResponseData<XccspRegisterResult>();

						case "Fault":
							var xmlFault = xmlResponse.GetResponseData<XccspFault>();
							switch(xmlFault.Code)
							{
								// Busy faults wait one second and retry without counting as
								// errors; the sixth busy reply throws, giving at most about five
								// seconds of waiting.
								case 97: // SERVER_BUSY
									if (++nBusyCount > MaxBusyRetries)
										throw new CommunicationException(CommunicationResult.RC_E_SERVER_BUSY, "Server busy");
									_logger.Error(LogTag, "Server Busy response to RegisterReceipt. Trying once more.");
									Thread.Sleep(BusyDelayInMs);
									break;
								default:
									ThrowExceptionBasedOnFault(xmlFault);
									break;
							}
							break;

						default:
							throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR,
															 CommunicationExtendedError.ECouldNotParseServerResponse,
															 String.Format("unexpected response type '{0}' returned from server during register receipt",
																		   responseType));

					}
				}
				catch (Exception exc)
				{
					// A rethrown CommunicationException or ArgumentException leaves the loop here;
					// only other failures are counted toward the limit of 3.
					errMessage = GetErrorFromException(exc);
					_logger.Error(LogTag, "RegisterReceipt failed: {0}", errMessage);
					nErrorCount++;
				}
				// Only the first attempt of each call is marked as a new session; any later
				// attempt, whether after a busy wait or an error, is sent with IsNewSession false.
				firstCall = false;

			} while (nErrorCount <= MaxErrorRetries);

			throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EIoException, errMessage);
		}

		/// <summary>
		/// Either rethrows the exception to end the caller's retry loop or returns a text for
		/// logging: the short message for IO errors and the full ToString with stack trace for
		/// anything else.
		/// </summary>
		private static string GetErrorFromException(Exception exception)
		{
			if (exception is ArgumentException)
				throw exception;

			if (exception is CommunicationException)
				throw exception;

			if (exception is System.IO.IOException)
			{
				return exception.Message;
			}
			return exception.ToString();
		}

		private void CheckDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		/// <summary>
		/// The HTTP client is disposed only on explicit Dispose; the finalizer path only sets the
		/// flag.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (_disposed)
				return;
			try
			{
				if (disposing)
				{
					if (_httpClient != null)
						_httpClient.Dispose();
				}
			}
			catch (Exception)
			{
			}

			_disposed = true;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			Dispose(true);
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		#endregion

		~XccspCommunicator()
		{
			Dispose(false);
		}
	}
}
