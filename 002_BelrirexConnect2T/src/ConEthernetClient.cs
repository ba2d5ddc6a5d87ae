using System;
using System.IO;
using System.Net.Sockets;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A TCP client connection: to the terminal itself, or to a host the terminal reaches through
    /// the network relay. Timeouts are in milliseconds.
    /// </summary>
    internal class ConEthernetClient
    {
        private readonly LinkLayerApp _App;
        private readonly string _IpAddress;
        private readonly int _Port;
        private TcpClient _Client;

        public int ConnectionTimeout { get; set; }

        public ConEthernetClient(LinkLayerApp App, string IpAddress, int Port)
        {
            _App = App;
            _IpAddress = IpAddress;
            _Port = Port;
            ConnectionTimeout = 5000;
        }

        public Stream Stream { get { return _Client.GetStream(); } }

        public bool InitConnection()
        {
            try
            {
                _Client = new TcpClient();
                IAsyncResult ar = _Client.BeginConnect(_IpAddress, _Port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(ConnectionTimeout))
                {
                    _App.Log("ConEthernetClient: connect to " + _IpAddress + ":" + _Port + " timed out");
                    _Client.Close();
                    return false;
                }
                _Client.EndConnect(ar);
                return true;
            }
            catch (Exception ex)
            {
                _App.Log("ConEthernetClient.InitConnection: " + ex.Message);
                return false;
            }
        }

        public void SendMessage(byte[] Data, int Timeout)
        {
            _Client.SendTimeout = Timeout;
            _Client.GetStream().Write(Data, 0, Data.Length);
        }

        /// <summary>
        /// Reads what arrives within the timeout, at most MaxLength bytes. False when nothing came
        /// in time; true with an empty array when the peer closed.
        /// </summary>
        public bool ReceiveMessage(out byte[] Data, int Timeout, int MaxLength)
        {
            Data = new byte[0];
            try
            {
                _Client.ReceiveTimeout = Timeout;
                byte[] buf = new byte[MaxLength];
                int n = _Client.GetStream().Read(buf, 0, MaxLength);
                Data = new byte[n];
                Array.Copy(buf, Data, n);
                return true;
            }
            catch (IOException ex)
            {
                _App.Log("ConEthernetClient.ReceiveMessage: " + ex.Message);
                return false;
            }
        }

        public void Close()
        {
            if (_Client != null)
                _Client.Close();
        }
    }
}
