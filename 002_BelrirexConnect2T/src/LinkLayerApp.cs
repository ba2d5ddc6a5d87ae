/*
 * Frames messages for the terminal and runs the single reader thread that unframes them.
 * SendMessage may be called from any thread; it numbers each frame per endpoint under a write
 * lock. Start launches ReadLoop, which reads frames until the stream ends, fails, or Stop is seen.
 * For each frame, ReadLoop updates that endpoint's input sequence and passes the message to the
 * Received callback. It calls Closed as it exits. Sequence state lives in TargetEndPoint objects,
 * created on first use by either the sender or the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using log4net;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// The link layer to the terminal. Every message travels in a frame
    /// STX | endpoint | sequence number (2 bytes, 0-999) | length (4 bytes) | message | LRC,
    /// where the LRC is the XOR of all bytes after STX. Each endpoint counts its own sequence
    /// numbers in both directions.
    /// </summary>
    public class LinkLayerApp
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LinkLayerApp));
        public const byte STX = 0x02;

        private readonly Action<DataElements.TargetEndpoints, byte[]> _Received;
        private readonly Action _Closed;
        /// <summary>
        /// Covers the sequence increment and the write together, so frames leave in the order of
        /// their numbers and their bytes never interleave.
        /// </summary>
        private readonly object _WriteLock = new object();
        private readonly Dictionary<DataElements.TargetEndpoints, TargetEndPoint> _Endpoints = new Dictionary<DataElements.TargetEndpoints, TargetEndPoint>();
        private Stream _Stream;
        /// <summary>
        /// Volatile because Stop runs on another thread while ReadLoop polls the flag.
        /// </summary>
        private volatile bool _Running;

        internal LinkLayerApp(Action<DataElements.TargetEndpoints, byte[]> Received, Action Closed)
        {
            _Received = Received;
            _Closed = Closed;
        }

        internal void Log(string message)
        {
            log.Debug(message);
        }

        internal void Start(Stream stream)
        {
            _Stream = stream;
            _Running = true;
            var t = new Thread(ReadLoop) { IsBackground = true, Name = "Connect2T link" };
            t.Start();
        }

        internal void Stop()
        {
            // Only clears the flag; ReadLoop notices it after its blocking read returns, so the
            // stream must also be closed to end the thread promptly.
            _Running = false;
        }

        private TargetEndPoint EndPoint(DataElements.TargetEndpoints ep)
        {
            // Locked because the reader thread and sending threads both may create entries.
            lock (_Endpoints)
            {
                TargetEndPoint t;
                if (!_Endpoints.TryGetValue(ep, out t))
                    _Endpoints[ep] = t = new TargetEndPoint();
                return t;
            }
        }

        internal void SendMessage(byte[] Message, DataElements.TargetEndpoints Endpoint)
        {
            lock (_WriteLock)
            {
                TargetEndPoint t = EndPoint(Endpoint);
                // Wraps after 999, e.g. 999 is followed by 0.
                t.OutputSeqNr = (t.OutputSeqNr + 1) % 1000;
                byte[] frame = Frame(Endpoint, t.OutputSeqNr, Message);
                _Stream.Write(frame, 0, frame.Length);
                _Stream.Flush();
            }
        }

        private void ReadLoop()
        {
            try
            {
                while (_Running)
                {
                    DataElements.TargetEndpoints ep;
                    int seq;
                    byte[] msg = ReadFrame(_Stream, out ep, out seq);
                    if (msg == null)
                        break;
                    TargetEndPoint t = EndPoint(ep);
                    // A gap is only logged; the message is still delivered and the counter resyncs
                    // to the received number.
                    if (seq != (t.InputSeqNr + 1) % 1000)
                        Log("LinkLayerApp: sequence " + seq + " after " + t.InputSeqNr + " on " + ep);
                    t.InputSeqNr = seq;
                    // Caught per message so a failing handler does not end the loop.
                    try { _Received(ep, msg); }
                    catch (Exception ex) { Log("LinkLayerApp: message not handled: " + ex.Message); }
                }
            }
            catch (Exception ex)
            {
                // After Stop the read fails because the stream was closed, which is expected and
                // not logged.
                if (_Running)
                    Log("LinkLayerApp.ReadLoop: " + ex.Message);
            }
            _Running = false;
            // Runs on the reader thread after _Running is cleared, once per Start.
            _Closed();
        }

        public static byte[] Frame(DataElements.TargetEndpoints Endpoint, int SeqNr, byte[] Message)
        {
            // Nine bytes of overhead (STX, endpoint, two sequence, four length, LRC), e.g. a
            // 5-byte message gives a 14-byte frame.
            byte[] f = new byte[Message.Length + 9];
            f[0] = STX;
            f[1] = (byte)Endpoint;
            f[2] = (byte)(SeqNr >> 8);
            f[3] = (byte)SeqNr;
            f[4] = (byte)(Message.Length >> 24);
            f[5] = (byte)(Message.Length >> 16);
            f[6] = (byte)(Message.Length >> 8);
            f[7] = (byte)Message.Length;
            Array.Copy(Message, 0, f, 8, Message.Length);
            byte lrc = 0;
            // XOR over every byte after STX and before the LRC slot.
            for (int i = 1; i < f.Length - 1; i++)
                lrc ^= f[i];
            f[f.Length - 1] = lrc;
            return f;
        }

        /// <summary>
        /// Reads one frame; null when the stream ended. Bytes before STX are skipped.
        /// </summary>
        public static byte[] ReadFrame(Stream s, out DataElements.TargetEndpoints Endpoint, out int SeqNr)
        {
            Endpoint = 0;
            SeqNr = 0;
            int b;
            // Junk before STX is discarded; end of stream here returns null.
            while ((b = s.ReadByte()) != STX)
                if (b < 0) return null;
            // Endpoint, two sequence bytes and four length bytes, matching Frame's layout after
            // STX.
            byte[] head = ReadExactly(s, 7);
            if (head == null) return null;
            int len = (head[3] << 24) | (head[4] << 16) | (head[5] << 8) | head[6];
            // One extra byte for the LRC.
            byte[] rest = ReadExactly(s, len + 1);
            if (rest == null) return null;
            byte lrc = 0;
            foreach (byte x in head) lrc ^= x;
            for (int i = 0; i < len; i++) lrc ^= rest[i];
            // A mismatch throws out of ReadLoop, which then ends and closes the link.
            if (lrc != rest[len])
                throw new InvalidDataException("Connect2T frame LRC mismatch");
            Endpoint = (DataElements.TargetEndpoints)head[0];
            SeqNr = (head[1] << 8) | head[2];
            byte[] msg = new byte[len];
            Array.Copy(rest, msg, len);
            return msg;
        }

        private static byte[] ReadExactly(Stream s, int n)
        {
            byte[] buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = s.Read(buf, got, n - got);
                // A zero read means end of stream, so a partial frame returns null.
                if (r <= 0) return null;
                got += r;
            }
            return buf;
        }
    }
}
