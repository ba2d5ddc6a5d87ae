using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TeldeLor.Api.Exceptions;
using TeldeLor.Api.Interfaces;
using TeldeLor.Api.W32SerialPort;

namespace TeldeLor.Api
{
	/// <summary>
	/// Class to handle all CCSP comms with CleanCash unit
	/// <para>Requirements for using this class:</para>
	/// <para>- Call Open() and when done call Close()</para>
	/// <para>- If an exception occurs after Open(). Call Close() and Open() again</para>
	/// </summary>
	internal class CcspUnit : IUnit, IDisposable
	{
		private const string LogTag = "CcspUnit";

		// Highest receipt sequence number before it restarts at 0
		private const int MaxReceiptSerial = 9;

		/// <summary>
		/// Extracts the number of licenses from a unit version string
		/// </summary>
		protected readonly Regex ParseVersionRegex = new Regex(@"[PR][^\s]+\sL(?<Licenses>\d{1,3})?$", RegexOptions.Compiled);

		/// <summary>
		/// Number of times to send the same command until giving up
		/// </summary>
		protected readonly int MaxTries = 3;

		/// <summary>
		/// Delay time in ms
		/// </summary>
		protected readonly int CloseDelay = 250;

		/// <summary>
		/// Communicator
		/// </summary>
		protected ICommunicator Communicator;

		/// <summary>
		/// Sequence number which will be included in the next register receipt message
		/// </summary>
		protected uint SendReceiptSerial;

		/// <summary>
		/// Connection data for current connection. null means not connected
		/// </summary>
		private ComConnectionInfo _connectionInfo;

		private bool _disposed;

		/// <summary>
		/// Logger that this class will send to
		/// </summary>
		protected ILogger Logger;

		private enum ProtocolVersions
		{
			Unknown = 0,
			Version1 = 1,
			Version2 = 2
		}

		#region Standard stuff

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="logger">Logger to log to</param>
		/// <param name="communicatorFactory">Communicator factory</param>
		/// <param name="portEnumerator">Port enumerator in use</param>
		public CcspUnit(ILogger logger, ICommunicatorFactory communicatorFactory, IUsbPortEnumerator portEnumerator)
		{
			if (communicatorFactory == null)
			{
				throw new ArgumentNullException("communicatorFactory");
			}

			if (portEnumerator == null)
			{
				throw new ArgumentNullException("portEnumerator");
			}

			this._portEnumerator = portEnumerator;
			this._communicatorFactory = communicatorFactory;
			Logger = logger;
		}

		#endregion

		/// <summary>
		/// Creates message out of the message string sends it and waits for the expected response
		/// </summary>
		/// <param name="message">Message string</param>
		/// <param name="expectedResponse">Message type to wait for</param>
		/// <returns></returns>
		protected CcspMessage SendMessageGetResponse(String message, CcspMessage.MessageTypes expectedResponse)
		{
			return SendMessageGetResponse(message, expectedResponse, false);
		}

		/// <summary>
		/// Creates message out of the message string sends it and waits for the expected response
		/// </summary>
		/// <param name="message">Message string</param>
		/// <param name="expectedResponse">Message type to wait for</param>
		/// <param name="hasNewSessionFlag"></param>
		/// <returns></returns>
		protected CcspMessage SendMessageGetResponse(String message, CcspMessage.MessageTypes expectedResponse,
			bool hasNewSessionFlag)
		{
			CcspMessage responseMessage = null;
			// if serial port closed reopen it
			if (Communicator == null || !Communicator.IsOpen)
			{
				ReopenCommunicator();
			}
			string currentMessage = message;

			// Each try either returns the expected type or moves on. A timeout triggers a resync,
			// an IOException reopens the port, an unparsable reply is simply retried, and any
			// other reply triggers a resync. SyncConnection and HandleErrorResponse may throw and
			// end the loop early.
			for (int i = 0; i < MaxTries; i++)
			{
				string incomingMessage;
				try
				{
					if (hasNewSessionFlag && (i > 0))
					{
						// Remove + in session byte and recalculate LRC
						hasNewSessionFlag = false;
						// On a retry, the last five characters (flag character, '#', two LRC hex
						// digits, '\r') are replaced by "0#", a freshly computed LRC and '\r', so
						// the length is unchanged. For example, a 30-character message keeps its
						// first 25 characters. This runs only once, because later retries reuse
						// the rewritten text.
						int mLength = message.Length - 5;
						StringBuilder sb = new StringBuilder(currentMessage, 0, mLength, currentMessage.Length);
						sb.Append("0#");
						byte lrc = CcspComposer.CalculateLrc(sb.ToString());
						sb.Append(lrc.ToString("X2"));
						sb.Append('\r');
						currentMessage = sb.ToString();
					}
					Trace.Assert(Communicator != null);
					incomingMessage = Communicator.SendMessageReadResponse(currentMessage);
				}
				catch (TimeoutException)
				{
					// Sync issue
					SyncConnection();
					continue;
				}
				catch (IOException)
				{
					// Can be serial problem or unit power off
					CloseCommunicator();
					Thread.Sleep(CloseDelay);
					ReopenCommunicator();
					continue;
				}

				try
				{
					responseMessage = new CcspMessage(incomingMessage);
				}
				catch (CcspMessageException)
				{
					continue;
				}
				if (responseMessage.MessageType == expectedResponse)
				{
					return responseMessage;
				}

				// We got the wrong response from unit.
				if (responseMessage.MessageType == CcspMessage.MessageTypes.Nak)
				{
					// A Nak that does not carry exactly one field has no usable error code, so it
					// is retried without a resync.
					if (responseMessage.Fields.Count != 1)
					{
						continue;
					}
					// Returns normally for error codes it does not list. The loop then resyncs and
					// tries again.
					HandleErrorResponse(responseMessage.Error);
				}
				// There was no nak, so we send a sync request
				SyncConnection();
			}

			// Null only if no try produced a parsable reply. Otherwise it holds the last reply
			// that was parsed.
			if (responseMessage == null)
			{
				CloseCommunicator();
				throw new TimeoutException("Timeout while communicating.");
			}
			if (responseMessage.MessageType == CcspMessage.MessageTypes.Nak)
			{
				switch (responseMessage.Error)
				{
					case CcspMessage.NakErrors.InvalidDataOrParameter:
						throw new CommunicationException(CommunicationResult.RC_E_INVALID_PARAMETER);
					case CcspMessage.NakErrors.InvalidSequence:
					case CcspMessage.NakErrors.NotOperational:
					case CcspMessage.NakErrors.InvalidPosId:
					case CcspMessage.NakErrors.InternalError:
					case CcspMessage.NakErrors.LicensesExceeded:
					case CcspMessage.NakErrors.InternalStorageFull:
						throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
							CommunicationExtendedError.EUnexpectedResponseFromUnit);
					case CcspMessage.NakErrors.Unknown:
					case CcspMessage.NakErrors.Ok:
					case CcspMessage.NakErrors.InvalidLrc:
					case CcspMessage.NakErrors.UnknownMessageType:
					case CcspMessage.NakErrors.InvalidSequenceNumber:
						throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
							(CommunicationExtendedError) responseMessage.Error);
				}
				// Reached for Nak error values the switch does not list.
				throw new ArgumentOutOfRangeException();
			}
			throw new CommunicationException(
				CommunicationResult.RC_E_FAILURE,
				CommunicationExtendedError.EUnexpectedResponseFromUnit,
				String.Format("Message '{0}' Unexpected response '{1}'", message, responseMessage.MessageType));
		}

		/// <summary>
		/// The listed codes throw at once and skip the remaining tries. InvalidPosId and
		/// LicensesExceeded both map to RC_E_LICENSE_EXCEEDED.
		/// </summary>
		private void HandleErrorResponse(CcspMessage.NakErrors error)
		{
			switch (error)
			{
				case CcspMessage.NakErrors.InvalidPosId:
				case CcspMessage.NakErrors.LicensesExceeded:
					throw new CommunicationException(CommunicationResult.RC_E_LICENSE_EXCEEDED);
				case CcspMessage.NakErrors.NotOperational:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						(CommunicationExtendedError) error);
				case CcspMessage.NakErrors.InternalError:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						(CommunicationExtendedError)error);
				case CcspMessage.NakErrors.InternalStorageFull:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						(CommunicationExtendedError)error);
                case CcspMessage.NakErrors.InvalidSequence:
				case CcspMessage.NakErrors.InvalidSequenceNumber:
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						(CommunicationExtendedError) error);
			}
		}

		/// <summary>
		/// Sync step 1
		/// </summary>
		private string SyncStep1()
		{
			string mIdReqMessage = CcspComposer.ComposeIdentityRequest();
			string responseFromStep1 = null;

			// S1
			for (int i = 0; (i < MaxTries) && (responseFromStep1 == null); i++)
			{
				try
				{
					responseFromStep1 = Communicator.SendMessageReadResponse(mIdReqMessage);
				}
				catch (TimeoutException)
				{
					Logger.Debug(LogTag, "Timeout during sync step 1.{0}", i);
				}
				catch (IOException ex)
				{
					Logger.Debug(LogTag, "Sync failed, IOException during step 1 ({0})", ex.Message);
					CloseCommunicator();
					throw;
				}
			}
			return responseFromStep1;
		}

		/// <summary>
		/// Sync step 2
		/// </summary>
		private void SyncStep2(string responseFromStep1)
		{
			string mIdReqMessage = CcspComposer.ComposeIdentityRequest();
			string currentResponse = responseFromStep1;
			CcspMessage mResMessage = null;
			// S2
			for (int i = 0; i < MaxTries; i++)
			{
				try
				{
					mResMessage = new CcspMessage(currentResponse);
					if (mResMessage.MessageType == CcspMessage.MessageTypes.IdentityResponse)
					{
						return;
					}
				}
				catch (CcspMessageException)
				{
					Logger.Debug(LogTag, "Could not parse message");
				}

				try
				{
					currentResponse = Communicator.SendMessageReadResponse(mIdReqMessage);
				}
				catch (TimeoutException)
				{
					Logger.Debug(LogTag, "Timeout during sync step 2.{0}", i);
				}
				catch (IOException ex)
				{
					Logger.Debug(LogTag, "Sync failed, IOException during step 2 ({0})", ex.Message);
					CloseCommunicator();
					throw;
				}
			}
			throw new CommunicationException(CommunicationResult.RC_E_FAILURE, CommunicationExtendedError.EComSyncFailed,
				"Sync failed during step 2");
		}

		private void SyncStep3()
		{
			try
			{
				string mStatusInformationRequestMessage = CcspComposer.ComposeStatusInformationRequest();
				Communicator.SendMessage(mStatusInformationRequestMessage);
				for (int i = 0; i < MaxTries; i++)
				{
					string receivedMessage = Communicator.ReadResponse();

					try
					{
						CcspMessage responseMessage = new CcspMessage(receivedMessage);
						switch (responseMessage.MessageType)
						{
							case CcspMessage.MessageTypes.StatusInformationResponse:
								return;
							case CcspMessage.MessageTypes.IdentityResponse:
								// Received an identity response - ignore it and continue waiting for the correct response.
								Logger.Debug(LogTag, "Ignoring IdentityResponse");
								// An IdentityResponse does not use up a try. The loop then ends
								// only on a status response, an error, or a read timeout.
								i--;
								break;
							case CcspMessage.MessageTypes.Nak:
								// Status info request not implemented?
								// re-sending the sync request should help
								Communicator.SendMessage(mStatusInformationRequestMessage);
								break;
							default:
								throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
									CommunicationExtendedError.EComSyncFailed,
									String.Format("Sync failed, unexpected response {0} during step 3", responseMessage.MessageType));
						}
					}
					catch (CcspMessageException)
					{
						Logger.Error(LogTag, "Could not parse message '{0}' received during sync step 3", receivedMessage);
						Communicator.SendMessage(mStatusInformationRequestMessage);
					}
				}
			}
			catch (TimeoutException)
			{
				// Falls through to the sync failure thrown below.
				Logger.Debug(LogTag, "Sync failed, timeout during step 3");
			}
			catch (IOException ex)
			{
				Logger.Debug(LogTag, "Sync failed, IOException during step 3 ({0})", ex.Message);
				CloseCommunicator();
				throw;
			}
			// Reached after a timeout or after MaxTries replies that were not a status response.
			throw new CommunicationException(CommunicationResult.RC_E_FAILURE, CommunicationExtendedError.EComSyncFailed,
				"Sync failed during step 3");
		}

		/// <summary>
		/// Brings the unit back in sync, throws if sync fails
		/// </summary>
		protected void SyncConnection()
		{
			// Identity exchange first, then a status request; any step that fails throws. The
			// caller's original message is not resent here.
			string responseFromStep1 = SyncStep1();

			if (responseFromStep1 == null)
			{
				// no response
				Logger.Debug(LogTag, "Sync failed, no response received during 1");
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						CommunicationExtendedError.EComSyncFailed,
						"Timeout, no response during step 1");
			}

			SyncStep2(responseFromStep1);

			SyncStep3();
		}

		#region Public

		#region IUnit Interface

		/// <summary>
		/// Check if the serial port is open
		/// </summary>
		public bool IsOpen { get; protected set; }

		/// <summary>
		/// Check communication status
		/// </summary>
		/// <returns></returns>
		public void CheckCommunicationStatus()
		{
			CheckOpen();
			if (Communicator == null || !Communicator.IsOpen)
			{
				//Closed, try to reopen it
				ReopenCommunicator();
			}

			try
			{
				Communicator.CheckPortStatus();
			}
			catch (ObjectDisposedException)
			{
				// The communicator is already disposed, so the reference is dropped instead of
				// being disposed again.
				Communicator = null;
				throw;
			}
			catch (IOException)
			{
				// Closing here makes the next call reopen the port.
				CloseCommunicator();

				throw;
			}
		}

		private UnitStatusInformation CreateUnitStatusInformation(UnitStatus unitStatus, StorageStatus storageStatus, string unitStatusCodeList)
		{
			// Logging happens only when the unit reports status codes. Ok and ProtocolError are
			// logged at debug level, everything else as a warning.
			if (unitStatusCodeList.Length > 0)
			{
				string text = String.Format("Unit {0} reported status {1}, storage status {2}, status codes '{3}'",
						_lastUnitId, unitStatus, storageStatus, unitStatusCodeList);
				switch (unitStatus)
				{
					case UnitStatus.Ok:
					case UnitStatus.ProtocolError:
						Logger.Debug(LogTag, text);
						break;
					default:
						Logger.Warning(LogTag, text);
						break;
				}
			}
			// Uses the cached identity fields, so GetIdentity must have run first.
			return new UnitStatusInformation(_lastUnitId, _lastUnitType, unitStatus, storageStatus, _lastUnitVersion, _licensesInstalled, unitStatusCodeList);
		}

		/// <summary>
		/// Returns results of GetUnitStatusInformation
		/// </summary>
		/// <returns></returns>
		public UnitStatusInformation GetUnitStatusInformation(string organisationNumber, string posId)
		{
			CheckOpen();
			// Refreshes the protocol version and the identity fields that the result is built
			// from.
			GetIdentity();
			try
			{
				if (_protocolVersion == ProtocolVersions.Version1)
				{
					string messageText = CcspComposer.ComposeStatusInformationRequest();
					CcspMessage response = SendMessageGetResponse(messageText,
							CcspMessage.MessageTypes.StatusInformationResponse);
					int unitStatus;
					if (!Int32.TryParse(response.Fields[0], out unitStatus))
					{
						throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
								CommunicationExtendedError.ECouldNotParseResponseFromUnit, "Could not parse status");
					}
					// Version 1 may omit the status code list, in which case it is reported as
					// empty.
					string statusCodes = response.Fields.Count > 1 ? response.Fields[1].TrimEnd() : String.Empty;
					return CreateUnitStatusInformation((UnitStatus)unitStatus, StorageStatus.Unknown, statusCodes);
				}
				else
				{
                    string messageText = CcspComposer.ComposeStatusInformationRequestExtended();
					CcspMessage response = SendMessageGetResponse(messageText,
							CcspMessage.MessageTypes.StatusInformationResponseExtended);
					int unitStatus;
					if (!Int32.TryParse(response.Fields[0], out unitStatus))
					{
						throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
								CommunicationExtendedError.ECouldNotParseResponseFromUnit, "Could not parse unit status");
					}
					int storageStatus;
					// Extended layout: field 0 is the unit status, field 1 the code list, field 2
					// the storage status.
					if (!Int32.TryParse(response.Fields[2], out storageStatus))
					{
						throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
								CommunicationExtendedError.ECouldNotParseResponseFromUnit, "Could not parse storage status");
					}
					return CreateUnitStatusInformation((UnitStatus)unitStatus, (StorageStatus)storageStatus, response.Fields[1].TrimEnd());
				}
			}
			catch (Exception)
			{
				// Clearing the version makes the next SendReceipt query the identity again.
				_protocolVersion = ProtocolVersions.Unknown;
				throw;
			}
		}

		/// <summary>
		/// Send receipt function through CCSP protocol version 1
		/// </summary>
		/// <param name="r">Receipt</param>
		/// <returns>SignatureString</returns>
		protected SendReceiptResult SendReceiptV1(ReceiptData r)
		{
			// Start sending
			string messageText = CcspComposer.ComposeStartReceipt();
			SendMessageGetResponse(messageText, CcspMessage.MessageTypes.Ack);

			// Send header
			messageText = CcspComposer.ComposeReceiptHeader(r);
			SendMessageGetResponse(messageText, CcspMessage.MessageTypes.Ack);

			// Some receipts don't have a signature response
			string signatureString = null;
			// Only these two receipt types get a signature. All others return a null signature
			// string.
			if (r.ReceiptType == "normal" || r.ReceiptType == "kopia")
			{
				// Send signature request
				messageText = CcspComposer.ComposeSignatureRequest();
				CcspMessage response = SendMessageGetResponse(messageText,
						CcspMessage.MessageTypes.SignatureResponse); // Store when success

				// Empty SignatureResponse is 'receipt format error'
				if (response.Fields.Count < 1)
				{
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
							CommunicationExtendedError.ECouldNotParseResponseFromUnit);
				}

				// Let's store the signature for future use
				signatureString = response.Fields[0];
			}

			// Note that we cannot get the control code with the old protocol.
			try
			{
				// GetUnitStatusInformation sends its own identity request too, so two identity
				// requests go out here.
				GetIdentity();
				var unitStatus = GetUnitStatusInformation(r.OrganisationNumber, r.PosId);
				return new SendReceiptResult(signatureString, _lastUnitId, unitStatus.UnitStatus, unitStatus.StorageStatus);
			}
			catch (Exception)
			{
				// The receipt is already registered at this point. If an identity is still cached,
				// the signature is returned with CommunicationError status instead of failing the
				// call.
				if (String.IsNullOrEmpty(_lastUnitId))
				{
					throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						CommunicationExtendedError.EIdentityRequestAfterReceiptFailed,
						String.Format("Receipt sent ok with control code {0} but could not get identity or status", signatureString));
				}
				else
				{
					return new SendReceiptResult(signatureString, _lastUnitId, UnitStatus.CommunicationError, StorageStatus.Unknown);
				}
			}
		}

		/// <summary>
		/// Send receipt function through CCSP protocol version 2
		/// </summary>
		/// <param name="r">Receipt</param>
		/// <returns>SignatureString</returns>
		protected SendReceiptResult SendReceiptEx(ReceiptData r)
		{
			// The serial sent is the value before the increment. It cycles 0..9: after 9 is sent
			// the counter reaches 10 and is reset to 0. A failed send still uses up its number.
			// Close resets it to 0.
			string messageText = CcspComposer.ComposeRegisterReceipt(SendReceiptSerial++, true, r);

			// Restart at 0 when we reach 9
			if (SendReceiptSerial > MaxReceiptSerial)
			{
				SendReceiptSerial = 0;
			}

			// The last argument tells the retry loop that this message carries the session flag,
			// so retries clear it.
			CcspMessage response = SendMessageGetResponse(messageText,
					CcspMessage.MessageTypes.RegisterReceiptResponse, true);

			if (response.Fields.Count < 4)
			{
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						CommunicationExtendedError.ECouldNotParseResponseFromUnit);
			}

			var extractedControlCodeString = response.Fields[0].Trim();
			// Field 1 is passed to SetLastUnitId. If it differs from the cached id, the protocol
			// version is reset and the next SendReceipt queries the identity again.
			var extractedControlCode = response.Fields[1];

			SetLastUnitId(extractedControlCode);

			int unitStatus;
			if (!Int32.TryParse(response.Fields[2], out unitStatus))
			{
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						CommunicationExtendedError.ECouldNotParseResponseFromUnit, "Could not parse unit status");
			}
			int storageStatus;
			if (!Int32.TryParse(response.Fields[3], out storageStatus))
			{
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
						CommunicationExtendedError.ECouldNotParseResponseFromUnit, "Could not parse storage status");
			}
			return new SendReceiptResult(extractedControlCodeString, extractedControlCode, (UnitStatus)unitStatus, (StorageStatus)storageStatus);
		}

		/// <summary>
		/// Sens a receipt and returns result
		/// </summary>
		/// <param name="receipt"></param>
		/// <returns></returns>
		public SendReceiptResult SendReceipt(ReceiptData receipt)
		{
			CheckOpen();
			// The identity is queried only when the version is unknown. If it is still unknown
			// afterwards, the version 1 path is used.
			if(_protocolVersion == ProtocolVersions.Unknown) { GetIdentity(); }
			try
			{
				return _protocolVersion == ProtocolVersions.Version2 ? SendReceiptEx(receipt) : SendReceiptV1(receipt);
			}
			catch (Exception)
			{
				// Any failure forces a fresh identity query on the next receipt.
				_protocolVersion = ProtocolVersions.Unknown;
				throw;
			}
		}

		/// <summary>
		/// Update _lastUnitId and update unit type
		/// </summary>
		/// <param name="newIdentity"></param>
		protected void SetLastUnitId(string newIdentity)
		{
			// An empty id is also rejected with ArgumentNullException.
			if (String.IsNullOrEmpty(newIdentity))
			{
				throw new ArgumentNullException();
			}

			// Return immediately if we get the same id
			if (newIdentity == _lastUnitId)
			{
				return;
			}

			// Cached data is cleared before the prefix check. A rejected id therefore leaves the
			// type unknown while _lastUnitId keeps its old value.
			_lastUnitVersion = null;
			_lastUnitType = UnitType.TypeUnknown;
			_licensesInstalled = 0;
			_protocolVersion = ProtocolVersions.Unknown;

			if (!newIdentity.StartsWith("RIHTT"))
			{
				throw new CommunicationException(CommunicationResult.RC_E_NOT_CLEANCASH);
			}

			// Needs at least 10 characters; a shorter id throws from Substring. The character at
			// index 9 selects the type.
			string typeChar = newIdentity.Substring(9, 1);

			switch (typeChar)
			{
				case "0":
					_lastUnitType = UnitType.TypeA;
					_licensesInstalled = 1;
					break;
				case "1":
					_lastUnitType = UnitType.TypeC1;
					_licensesInstalled = 1;
					break;
				case "2":
					_lastUnitType = UnitType.TypeMultiUser;
					_licensesInstalled = 5;
					break;
				case "3":
					_lastUnitType = UnitType.TypeMultiUser;
					_licensesInstalled = 10;
					break;
				case "4":
					_lastUnitType = UnitType.TypeMultiUser;
					_licensesInstalled = 20;
					break;
				case "5":
					_lastUnitType = UnitType.TypeMultiUser;
					// The licence count is unknown here and may be filled in from the version
					// string.
					_licensesInstalled = 0;
					break;
				case "6":
					_lastUnitType = UnitType.TypeC1F;
					_licensesInstalled = 1;
					break;
				default:
					_lastUnitType = UnitType.TypeUnknown;
					_licensesInstalled = 0;
					break;
			}

			// Set last, so the early return above only matches an id that was fully processed.
			_lastUnitId = newIdentity;
		}

		private void SetUnitVersionAndCalculateLicensesInstalled(string unitVersion)
		{
			if (String.IsNullOrEmpty(unitVersion))
			{
				return;
			}
			// We have a version string from the unit
			_lastUnitVersion = unitVersion;

			// If not known already from type identifier in unit id.
			if (_licensesInstalled == 0)
			{
				// Attempt to extract licenses from version string text
				Match match = ParseVersionRegex.Match(unitVersion);
				int numOfLicenses;
				if (match.Success && match.Groups.Count == 2 && int.TryParse(match.Groups["Licenses"].Value, out numOfLicenses))
				{
					_licensesInstalled = numOfLicenses;
				}
			}
		}

		/// <summary>
		/// Sends a identity request
		/// </summary>
		/// <returns></returns>
		private void GetIdentity()
		{
			string requestMessage = CcspComposer.ComposeIdentityRequest();
			CcspMessage reply = SendMessageGetResponse(requestMessage, CcspMessage.MessageTypes.IdentityResponse);
			this.SetLastUnitId(reply.Fields[0]);
			int version;
			// Fields: 0 is the id, 1 the protocol version, 2 the unit version. Unparsable or below
			// 1 gives Unknown, 1 gives Version1, anything higher gives Version2.
			if (!Int32.TryParse(reply.Fields[1], out version) || version < 1)
			{
				_protocolVersion = ProtocolVersions.Unknown;
			}
			else if (version == 1)
			{
				_protocolVersion = ProtocolVersions.Version1;
			}
			else
			{
				_protocolVersion = ProtocolVersions.Version2;
			}

			SetUnitVersionAndCalculateLicensesInstalled(reply.Fields[2]);
		}

		#endregion
		#region Open/Close

		/// <summary>
		/// Opens the serial port and puts the CleanCash unit in sync
		/// </summary>
		/// <param name="connectionInfo"></param>
		/// <returns></returns>
		public void Open(ConnectionInfoBase connectionInfo)
		{
			if (connectionInfo == null) { throw new ArgumentNullException("connectionInfo"); }
			if (IsOpen) { throw new InvalidOperationException("Call to Open() when already open"); }
			ComConnectionInfo conInfo = connectionInfo as ComConnectionInfo;
			if (conInfo == null)
			{
				// Type is wrong.
				throw new ArgumentException("connectionInfo is wrong type: " + connectionInfo.GetType().Name, "connectionInfo");
			}
			// "USB" alone selects the first enumerated port, and "USBn" is 1-based: "USB2" selects
			// index 1. "USB0" becomes -1 and fails the range check.
			if (conInfo.Port.StartsWith("USB", StringComparison.InvariantCultureIgnoreCase))
			{
				int usbPortIndex = 0;
				if (conInfo.Port.Length > 3)
				{
					if (!int.TryParse(conInfo.Port.Substring(3), out usbPortIndex))
					{
						throw new ArgumentException("Invalid USB index", "connectionString");
					}
					usbPortIndex--;
				}
				List<string> usbPortList = _portEnumerator.GetPorts();
				if (usbPortIndex < 0 || usbPortIndex >= usbPortList.Count)
				{
					// This throw happens before the try block, so it reaches the caller as a plain
					// IOException.
					throw new IOException("USB port " + (usbPortIndex+1) + " not found");
				}
				conInfo = new ComConnectionInfo(usbPortList[usbPortIndex], conInfo.Speed, conInfo.Flow);
			}
			try
			{
				OpenCommunicator(conInfo);
				// IsOpen and the saved connection are set only after the port has opened.
				// ReopenCommunicator relies on the saved connection.
				_protocolVersion = ProtocolVersions.Unknown;
				_connectionInfo = conInfo;
				IsOpen = true;
			}
			catch (InvalidOperationException ex)
			{
				throw new CommunicationException(CommunicationResult.RC_E_ILLEGAL,
					"Could not open port. InvalidOperationException: " + ex.Message);
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new CommunicationException(CommunicationResult.RC_E_PORT_BUSY,
					"Could not open port. UnauthorizedAccessException: " + ex.Message);
			}
			catch (IOException ex)
			{
				throw new CommunicationException(CommunicationResult.RC_E_INVALID_PORT,
					"Could not open port. IOException: " + ex.Message);
			}
		}

		private void CloseCommunicator()
		{
			if (Communicator != null)
			{
				Communicator.Dispose();
			}
			Communicator = null;
		}

		private void ReopenCommunicator()
		{
			try
			{
				// Reuses the connection saved by Open. Any failure leaves Communicator null.
				OpenCommunicator(_connectionInfo);
			}
			catch (InvalidOperationException ex)
			{
				CloseCommunicator();
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
					CommunicationExtendedError.EMsgComReopenFailure,
					"Serial port error. InvalidOperationException: " + ex.Message);
			}
			catch (UnauthorizedAccessException ex)
			{
				CloseCommunicator();
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
					CommunicationExtendedError.EMsgComReopenFailure,
					"Serial port error. UnauthorizedAccessException: " + ex.Message);
			}
			catch (IOException ex)
			{
				CloseCommunicator();
				throw new CommunicationException(CommunicationResult.RC_E_FAILURE,
					CommunicationExtendedError.EMsgComReopenFailure,
					"Serial port error. IOException: " + ex.Message);
			}
		}

		private readonly ICommunicatorFactory _communicatorFactory;
		private readonly IUsbPortEnumerator _portEnumerator;
		private ProtocolVersions _protocolVersion;
		private UnitType _lastUnitType;
		private string _lastUnitId;
		private string _lastUnitVersion;
		private int _licensesInstalled;

		private void OpenCommunicator(ComConnectionInfo connectionInfo)
		{
			// An existing communicator instance is reused, and a new one is created only when none
			// exists.
			if (Communicator == null)
			{
				Communicator = _communicatorFactory.Create(Logger);
			}
			try
			{
				Communicator.Open(connectionInfo);
			}
			catch (SerialPortException ex)
			{
				//try to release resources even if the port couldn't be opened.
				CloseCommunicator();

				// Throw a standard CommunicationException which will have the actual SerialPortException innerException
				const uint cdB1InuseError = 5;
				// An error matching cdB1InuseError maps to port busy. Every other serial error
				// maps to invalid port.
				CommunicationResult serialPortResult = (CommunicationResult)(ex.Error == cdB1InuseError ? TeldeLor.Api.CommunicationResult.RC_E_PORT_BUSY : TeldeLor.Api.CommunicationResult.RC_E_INVALID_PORT);
				throw new CommunicationException(serialPortResult, CommunicationExtendedError.ENone, string.Format("{0}: {1}", ex.Message, ex.ErrorAsString));
			}
			catch (IOException ex)
			{
				//try to release resources even if the port couldn't be opened.
				CloseCommunicator();

				throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR,CommunicationExtendedError.EIoException,ex.Message);
			}
			catch (Exception)
			{
				//try to release resources even if the port couldn't be opened.
				CloseCommunicator();
				// Any other exception also releases the communicator before it propagates.
				throw;
			}
		}

		/// <summary>
		/// Closes the serial port
		/// Repeated calls to Close() have no effect
		/// </summary>
		public void Close()
		{
			// After Dispose, Close does nothing.
			if (_disposed)
			{
				return;
			}

			// Restarts the receipt serial at 0 for the next session. The protocol version is reset
			// by Open instead.
			SendReceiptSerial = 0;
			IsOpen = false;

			if (Communicator != null)
			{
				CloseCommunicator();
				Communicator = null;
			}
		}

		/// <summary>
		/// Throws exception if object disposed
		/// </summary>
		protected void CheckDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		/// <summary>
		/// Throws exception if port not open
		/// </summary>
		protected void CheckOpen()
		{
			CheckDisposed();
			if (IsOpen == false)
			{
				throw new InvalidOperationException("Unit not open");
			}
		}

		#endregion
		#endregion
		#region Housekeeping

		///<summary>
		/// Closes the serial port and disposes of any disposable resources
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~CcspUnit()
		{
			// Close is not called from the finalizer, so the communicator is left untouched there.
			Dispose(false);
		}

		private void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}

			// Exceptions from Close are swallowed so that _disposed is always set.
			try
			{
				if (disposing)
				{
					this.Close();
				}
			}
			catch (Exception)
			{
				// Ignore all exceptions
			}

			_disposed = true;
		}
		#endregion
	}
}
