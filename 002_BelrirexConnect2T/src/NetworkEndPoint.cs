/*
 * Runs a background worker that takes ECRMessage requests from a locked queue, each tagged by
 * EnqueueMessage with a network procedure, and carries them out on a ConEthernetClient: connect,
 * disconnect, send bytes or receive bytes. Each handler builds a reply ECRMessage holding an
 * integer Result, stamps it as ConnectResponse, DisconnectResponse, SendResponse or
 * ReceiveResponse, and hands it to the LinkLayerApp for the internet endpoint. Callers enqueue
 * from their own threads while the worker polls every 20 ms until Dispose clears Operation. Conn
 * is set by a CONNECT request and reused by later SEND, RECEIVE and DISCONNECT requests, so those
 * depend on an earlier connect.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    internal class NetworkEndPoint : IDisposable
    {
        /// <summary>
        /// Null until the first CONNECT; each CONNECT replaces it, and Send, Receive and Disconnect
        /// all work on whichever client was set last.
        /// </summary>
        private ConEthernetClient Conn;
        private LinkLayerApp _App;
        /// <summary>
        /// Passed to every reply ECRMessage built here, so all replies carry the same protocol
        /// version.
        /// </summary>
        private string _ProtocolVersion;
        /// <summary>
        /// Pending requests, shared between caller threads and the worker; EnqueueMessage and
        /// Dequeue both lock on the queue itself.
        /// </summary>
        private Queue<ECRMessage> MessageQueue;

        /// <summary>
        /// Loop condition of the worker thread; once Dispose sets it to false, the loop ends after
        /// the pass or 20 ms sleep in progress.
        /// </summary>
        internal bool Operation = true;

        public NetworkEndPoint(LinkLayerApp App, string ProtocolVersion)
        {
            Thread t = null;
            // The queue is created before the thread starts, so the worker never reads a null
            // queue.
            MessageQueue = new Queue<ECRMessage>();
            try
            {
                _App                = App;
                _ProtocolVersion    = ProtocolVersion;
                t = new Thread(NetworkCommunication);
                // A background thread does not keep the process alive after the foreground threads
                // end.
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                _App.Log("NetworkEndPoint: " + ex.Message);
                throw;
            }
        }

        private void NetworkCommunication(Object obj)
        {
            while (Operation)
            {
                try
                {
                    // At most one message is taken per pass, so requests run one at a time in the
                    // order they were enqueued.
                    if (MessageQueue.Count > 0)
                    {
                        ECRMessage msg = Dequeue();
                        // The tag set by EnqueueMessage picks the operation; a tag matching none
                        // of the four cases is dropped with no reply.
                        switch ((DataElements.NetworkProcedure)msg.Get(DataElements.Field.NetworkProcedure))
                        {
                            case DataElements.NetworkProcedure.CONNECT:
                                {
                                    try
                                    {
                                        // Host must be "name:port", e.g. "term:9000" splits into
                                        // "term" and 9000; a non-numeric port throws here, and a
                                        // value without a colon makes s[1] throw, both ending in
                                        // the 105 reply below.
                                        string[] s = ((string)msg.Get(DataElements.Field.Host)).Split(new char[] { ':' });
                                        int to = (int)msg.Get(DataElements.Field.Timeout);
                                        int port;
                                        if (Int32.TryParse(s[1], out port))
                                        {
                                            Connect(s[0], port, to);
                                        }
                                        else
                                        {
                                            throw new Exception("Unable to parse ipaddress and port in connect message");
                                        }
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Reached only for bad request fields; failures inside
                                        // Connect are answered there with 300 instead.
                                        _App.Log("NetworkEndPoint.NetworkCommunication CONNECT: " + ex.Message);

                                        ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                                        outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 105));
                                        Send(Transaction.Types.ConnectResponse, outMsg);

                                        break;
                                    }
                                }

                            case DataElements.NetworkProcedure.DISCONNECT:
                                {
                                    try
                                    {
                                        Disconnect();
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        _App.Log("NetworkEndPoint.NetworkCommunication DISCONNECT: " + ex.Message);

                                        ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                                        outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 100));
                                        Send(Transaction.Types.DisconnectResponse, outMsg);

                                        break;
                                    }
                                }

                            case DataElements.NetworkProcedure.SEND:
                                {
                                    try
                                    {
                                        // Timeout and Data are cast directly, so a missing or
                                        // wrongly typed field throws and produces SendResponse
                                        // 105.
                                        int to = (int)msg.Get(DataElements.Field.Timeout);
                                        byte[] bl = (byte[])msg.Get(DataElements.Field.Data);
                                        Send(bl, to);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        _App.Log("NetworkEndPoint.NetworkCommunication SEND: " + ex.Message);

                                        ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                                        outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 105));
                                        Send(Transaction.Types.SendResponse, outMsg);

                                        break;
                                    }
                                }

                            case DataElements.NetworkProcedure.RECEIVE:
                                {
                                    try
                                    {
                                        // A missing or wrongly typed Timeout or MaxLength field
                                        // throws here and produces ReceiveResponse 105.
                                        int to = (int)msg.Get(DataElements.Field.Timeout);
                                        int len = (int)msg.Get(DataElements.Field.MaxLength);
                                        Receive(to, len);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        _App.Log("NetworkEndPoint.NetworkCommunication RECEIVE: " + ex.Message);

                                        ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                                        outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 105));
                                        Send(Transaction.Types.ReceiveResponse, outMsg);

                                        break;
                                    }
                                }
                        }
                    }
                    else
                    {
                        // Idle poll interval while the queue is empty.
                        Thread.Sleep(20);
                    }
                }
                catch (Exception ex)
                {
                    // Catches exceptions that escape the per-case handlers, for example one thrown
                    // while sending a reply from inside their catch blocks.
                    _App.Log("NetworkEndPoint.NetworkCommunication: " + ex.Message);
                    // Leaving the loop here ends the worker thread, and no further requests are handled.
                    break;
                }
            }
        }

        /// <summary>
        /// Reads up to MaxLength bytes within TimeOut and replies ReceiveResponse: Result 0 with
        /// the bytes in Data when any arrived, 301 when the read returns false or zero bytes, 300
        /// when it throws.
        /// </summary>
        private void Receive(int TimeOut, int MaxLength)
        {
            try
            {
                byte[] bl;
                bool res;
                ECRMessage msg = new ECRMessage(_ProtocolVersion);
                res = Conn.ReceiveMessage(out bl, TimeOut, MaxLength);
                if (res)
                {
                    if (bl.Length > 0)
                    {
                        msg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 0));
                        msg.Set(DataElements.Field.Data, new ECRData(ECRData.Types.BinaryData, bl));
                    }
                    else
                    {
                        msg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 301));
                    }
                }
                else
                {
                    msg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 301));
                }

                Send(Transaction.Types.ReceiveResponse, msg);

            }
            catch (Exception ex)
            {
                _App.Log("NetworkEndPoint.Receive: " + ex.Message);

                ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 300));
                Send(Transaction.Types.ReceiveResponse, outMsg);
            }
        }

        private void Send(byte[] Data, int Timeout)
        {
            try
            {
                ECRMessage response = new ECRMessage(_ProtocolVersion);
                // Only a positive timeout reaches the connection; zero or a negative value replies
                // 207 without sending anything.
                if (Timeout > 0)
                {
                    Conn.SendMessage(Data, Timeout);
                    // Result 0 is set only after SendMessage returns; if it throws, the catch
                    // replies 300.
                    response.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 0));
                }
                else
                {
                    _App.Log("NetworkEndPoint.Send: Bad Timeout value");
                    response.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 207));
                }

                Send(Transaction.Types.SendResponse, response);
            }
            catch (Exception ex)
            {
                _App.Log("NetworkEndPoint.Send: " + ex.Message);

                ECRMessage outMsg = new ECRMessage(_ProtocolVersion);
                outMsg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 300));
                Send(Transaction.Types.SendResponse, outMsg);
            }
        }

        /// <summary>
        /// Builds a new client for the given address, applies the timeout, and replies
        /// ConnectResponse with 0 when InitConnection returns true, 301 when it returns false, and
        /// 300 when construction or initialisation throws.
        /// </summary>
        private void Connect(string IpAddress, int Port, int TimeOut)
        {
            try
            {
                Conn = new ConEthernetClient(_App, IpAddress, Port);
                Conn.ConnectionTimeout = TimeOut;
                int result = Conn.InitConnection() ? 0 : 301;

                ECRMessage response = new ECRMessage(_ProtocolVersion);
                response.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, result));

                Send(Transaction.Types.ConnectResponse, response);
            }
            catch (Exception ex)
            {
                _App.Log("NetworkEndPoint.Connect: " + ex.Message);

                ECRMessage msg = new ECRMessage(_ProtocolVersion);
                msg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 300));
                Send(Transaction.Types.ConnectResponse, msg);
            }
        }

        private void Disconnect()
        {
            try
            {
                // With no client yet, nothing is closed but the reply still reports 0; Conn stays
                // assigned after Close.
                if(Conn != null)
                {
                    Conn.Close();
                }
                

                ECRMessage response = new ECRMessage(_ProtocolVersion);
                response.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 0));
                Send(Transaction.Types.DisconnectResponse, response);
            }
            catch (Exception ex)
            {
                _App.Log("NetworkEndPoint.Disconnect: " + ex.Message);

                ECRMessage msg = new ECRMessage(_ProtocolVersion);
                msg.Set(DataElements.Field.Result, new ECRData(ECRData.Types.Integer, 300));
                Send(Transaction.Types.DisconnectResponse, msg);
            }
        }

        /// <summary>
        /// Stamps the reply type before forwarding; the catch rethrows, so any failure reaches the
        /// caller's own catch block.
        /// </summary>
        private void Send(Transaction.Types MessageType, ECRMessage ResponseMessage)
        {
            try
            {
                ResponseMessage.Type = MessageType;
                SendMessage(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void SendMessage(ECRMessage Msg)
        {
            // is this a relay message
            if ((Msg.Get(DataElements.Field.Message)) == null)
            {
                // Build turns the message into its wire form; a message whose Message field is set
                // is not forwarded from here at all.
                _App.SendMessage(Msg.Build(), DataElements.TargetEndpoints.EndpointInternet);
            }
        }

        public void Dispose()
        {
            // Disconnect runs on the caller's thread before Operation is cleared, so disposal
            // itself sends a DisconnectResponse; the worker stops at its next loop check.
            Disconnect();
            Operation = false;
        }

        internal void EnqueueMessage(DataElements.NetworkProcedure Procedure, ECRMessage Message)
        {
            // Overwrites any earlier procedure tag on the message, then queues it under the lock;
            // this is the only way requests reach the worker.
            Message.Set(DataElements.Field.NetworkProcedure, Procedure);
            lock (MessageQueue) { MessageQueue.Enqueue(Message); }
        }

        private ECRMessage Dequeue()
        {
            // Assumes the queue is not empty; NetworkCommunication checks Count first.
            lock (MessageQueue) { return MessageQueue.Dequeue(); }
        }
    }
}
