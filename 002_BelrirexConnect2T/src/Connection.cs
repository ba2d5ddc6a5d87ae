/*
 * Connects an ECR application to one terminal and routes traffic in both directions. Open builds a
 * LinkLayerApp whose reader thread calls back into OnReceived and OnClosed. It then takes either a
 * serial port stream or a TCP stream from ConEthernetClient, creates the NetworkEndPoint, and only
 * then starts the reader. SendRequest turns a Transaction into an ECRMessage framed for the
 * terminal endpoint. Incoming relay-endpoint frames are queued on the NetworkEndPoint; all others
 * are version-checked and raised as ResponseReceived. IsOpen is shared between the caller's thread
 * and the reader thread, which clears it when the link drops.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// The ECR side of a Connect2T link to one terminal, over Ethernet (TCP) or a serial port.
    /// Requests go out with SendRequest; everything the terminal sends for the ECR arrives through
    /// ResponseReceived on the link's reader thread. The terminal's network relay requests are
    /// served by a NetworkEndPoint.
    /// </summary>
    public class Connection : IDisposable
    {
        /// <summary>
        /// Written into every outgoing message and compared as an exact string with the version of
        /// each incoming terminal-endpoint message, so a terminal answering "1.1" raises
        /// UnsupportedProtocol instead of ResponseReceived.
        /// </summary>
        public const string ProtocolVersion = "1.0";

        private readonly string _IpAddress;
        private readonly int _Port;
        private readonly int _ComPort;
        private readonly int _BaudRate;
        private readonly bool _Serial;
        private LinkLayerApp _App;
        private ConEthernetClient _Ethernet;
        private SerialPort _SerialPort;
        private NetworkEndPoint _Network;

        public event EventHandler<Response> ResponseReceived;
        public event EventHandler<EventArgs> Disconnected;
        /// <summary>The terminal answered in a protocol version this library does not speak.</summary>
        public event EventHandler<EventArgs> UnsupportedProtocol;
        /// <summary>A network relay request from the terminal was received.</summary>
        public event EventHandler<EventArgs> NetworkMessage;

        /// <summary>Connect timeout in milliseconds.</summary>
        public int ConnectionTimeout { get; set; }
        public bool IsOpen { get; private set; }

        public Connection(string IpAddress, int Port)
        {
            _IpAddress = IpAddress;
            _Port = Port;
            ConnectionTimeout = 5000;
        }

        public Connection(int ComPort, int BaudRate)
        {
            _Serial = true;
            _ComPort = ComPort;
            _BaudRate = BaudRate;
            ConnectionTimeout = 5000;
        }

        /// <summary>
        /// Returns false only when the TCP connect fails or times out; a serial port that cannot be
        /// opened throws from SerialPort.Open instead.
        /// </summary>
        public bool Open()
        {
            _App = new LinkLayerApp(OnReceived, OnClosed);
            Stream stream;
            if (_Serial)
            {
                _SerialPort = new SerialPort("COM" + _ComPort, _BaudRate);
                _SerialPort.Open();
                stream = _SerialPort.BaseStream;
            }
            else
            {
                // The timeout is copied here, so changing ConnectionTimeout after Open has no
                // effect on this link.
                _Ethernet = new ConEthernetClient(_App, _IpAddress, _Port) { ConnectionTimeout = ConnectionTimeout };
                if (!_Ethernet.InitConnection())
                    return false;
                stream = _Ethernet.Stream;
            }
            // Created before Start so that a relay frame arriving as soon as the reader thread
            // runs already finds _Network set.
            _Network = new NetworkEndPoint(_App, ProtocolVersion);
            _App.Start(stream);
            IsOpen = true;
            return true;
        }

        /// <summary>
        /// Runs on the caller's thread; LinkLayerApp serialises writes, so this frame cannot
        /// interleave with one sent from another thread.
        /// </summary>
        public void SendRequest(Transaction Request)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The connection to the terminal is not open");
            _App.SendMessage(ECRMessage.FromTransaction(Request, ProtocolVersion).Build(), DataElements.TargetEndpoints.EndpointTerminal);
        }

        /// <summary>
        /// The relay endpoint is shut first; if its Dispose throws, Operation is cleared so it
        /// still stops.
        /// </summary>
        public void Close()
        {
            if (!IsOpen)
                return;
            try
            {
                _Network.Dispose();
            }
            catch (Exception ex)
            {
                _App.Log("Connection.Close: " + ex.Message);
                _Network.Operation = false;
            }
            // IsOpen is cleared before the stream closes, so when the reader exits OnClosed sees
            // wasOpen false and does not raise Disconnected for a close the caller asked for.
            IsOpen = false;
            _App.Stop();
            // Closing the stream unblocks the reader's pending read; Stop alone would end the loop
            // only after the next frame arrived.
            if (_Ethernet != null) _Ethernet.Close();
            if (_SerialPort != null) _SerialPort.Close();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Runs on the reader thread, as do all event handlers raised from it; a parse or handler
        /// exception is caught and logged by ReadLoop, dropping only this message.
        /// </summary>
        private void OnReceived(DataElements.TargetEndpoints Endpoint, byte[] Data)
        {
            ECRMessage msg = ECRMessage.Parse(Data);
            // Relay frames skip the protocol version check below.
            if (Endpoint == DataElements.TargetEndpoints.EndpointInternet)
            {
                switch (msg.Type)
                {
                    case Transaction.Types.ConnectRequest: _Network.EnqueueMessage(DataElements.NetworkProcedure.CONNECT, msg); break;
                    case Transaction.Types.DisconnectRequest: _Network.EnqueueMessage(DataElements.NetworkProcedure.DISCONNECT, msg); break;
                    case Transaction.Types.SendRequest: _Network.EnqueueMessage(DataElements.NetworkProcedure.SEND, msg); break;
                    case Transaction.Types.ReceiveRequest: _Network.EnqueueMessage(DataElements.NetworkProcedure.RECEIVE, msg); break;
                    // Returns here so NetworkMessage is raised only for the four relay request
                    // types.
                    default: _App.Log("Connection: unexpected relay message " + msg.Type); return;
                }
                if (NetworkMessage != null) NetworkMessage(this, EventArgs.Empty);
                return;
            }
            if (msg.ProtocolVersion != ProtocolVersion)
            {
                _App.Log("Connection: unsupported protocol version " + msg.ProtocolVersion);
                if (UnsupportedProtocol != null) UnsupportedProtocol(this, EventArgs.Empty);
                return;
            }
            if (ResponseReceived != null) ResponseReceived(this, msg.ToResponse());
        }

        /// <summary>
        /// Called by the reader thread when its loop ends, after a peer close, a read error or
        /// Close; Disconnected is raised only if the link was still open, meaning it dropped
        /// without Close.
        /// </summary>
        private void OnClosed()
        {
            bool wasOpen = IsOpen;
            IsOpen = false;
            if (_Network != null) _Network.Operation = false;
            if (wasOpen && Disconnected != null) Disconnected(this, EventArgs.Empty);
        }
    }
}
