using System;
using System.Linq;
using TeldeLor.Api.Http;
using TeldeLor.Api.Interfaces;
using System.Security.Authentication;
using TeldeLor.Api.ServiceModel.Types;

namespace TeldeLor.Api
{
	internal class XccspUnit : IUnit, IDisposable
	{
		private bool		_isDisposed;
		private IXccspCommunicator  _communicator;
		private Uri					_uri;
		private readonly ILogger	_logger;

		public bool IsOpen { get; protected set; }

		public XccspUnit()
		{
			// Without a logger, messages go to a DummyLogger.
			this._logger = new DummyLogger();
		}

		public XccspUnit(ILogger logger)
		{
			if (logger == null)
				throw new ArgumentNullException("logger");
			this._logger = logger;
		}

		private void DoCheckCommunicationStatus()
		{
			try
			{
				// AuthenticationException maps to EInvalidSslCertificate and every other failure
				// to ENone, so callers can tell certificate problems apart.
				HttpConnectionTester.TestConnection(_uri);
			}
			catch (AuthenticationException ex)
			{
				throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.EInvalidSslCertificate, ex.Message);				
			}
			catch (Exception exc)
			{
				throw new CommunicationException(CommunicationResult.RC_E_CONNECTION_ERROR, CommunicationExtendedError.ENone, exc.Message);				
			}
		}

		public void CheckCommunicationStatus()
		{
			CheckOpen();
			DoCheckCommunicationStatus();
		}

		public UnitStatusInformation GetUnitStatusInformation(string organisationNumber, string posId)
		{
			CheckOpen();

			var xccspStatusResponse = _communicator.SendStatusRequest(organisationNumber, posId);

			// Numeric fields are cast to the enums without range checks. The last argument is
			// always empty.
			return new UnitStatusInformation(
				xccspStatusResponse.Id, 
				(UnitType)xccspStatusResponse.Type, 
				(UnitStatus)xccspStatusResponse.MainStatus, 
				(StorageStatus)xccspStatusResponse.StorageStatus, 
				xccspStatusResponse.Firmware, 
				xccspStatusResponse.InstalledLicenses, 
                string.Empty
			);
		}


        public SendReceiptResult SendReceipt(ReceiptData receipt)
        {
            CheckOpen();
			var registerResult = _communicator.RegisterReceipt(receipt);
			return new SendReceiptResult(registerResult.Code, registerResult.UnitId, (UnitStatus)registerResult.UnitMainStatus, (StorageStatus)registerResult.UnitStorageStatus);
        }


		public void Open(ConnectionInfoBase connectionInfo)
		{			
			CheckDisposed();

			if (connectionInfo == null)
				throw new ArgumentNullException("connectionInfo");

			if (IsOpen)
				throw new InvalidOperationException("already open");

			// Only TcpConnectionInfo is accepted.
			var httpConnectionInfo = connectionInfo as TcpConnectionInfo;
			if (httpConnectionInfo == null)
				throw new ArgumentException("connctionInfo is of wrong type: " + connectionInfo.GetType().Name, "connectionInfo");

            // The connection is tested before the communicator is built. If the test throws,
            // IsOpen stays false but _uri keeps the new host.
            _uri = httpConnectionInfo.Host;

			DoCheckCommunicationStatus();

			_communicator = new XccspCommunicator(this._logger, new HttpClientUsingWebRequestFactory(), httpConnectionInfo);

			IsOpen = true;
		}

        public void Close()
        {
            if (_isDisposed)
				return;

			try
			{
				if (_communicator != null)
				{
					_communicator.Dispose();
					_communicator = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// IsOpen is cleared even if disposing the communicator fails, so the unit can be
				// opened again.
				IsOpen = false;
			}
        }
		#region Disposable - Private methods

		protected void CheckDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		protected void CheckOpen()
		{
			CheckDisposed();
			if (!IsOpen)
			{
				throw new InvalidOperationException("Unit not open");
			}
		}

		#endregion

		private void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;

			try
			{
				if (disposing)
				{
					Close();
				}
			}
			catch (Exception)
			{
			}

			_isDisposed = true;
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





		// Use C# destructor syntax for finalization code.
		// This destructor will run only if the Dispose method 
		// does not get called.
		// It gives your base class the opportunity to finalize.
		// Do not provide destructors in types derived from this class.
		~XccspUnit()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}
    }
}
