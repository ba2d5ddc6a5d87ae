/*
 * Parses one incoming protocol frame into a message type, a list of fields and, for a NAK, an
 * error code. The constructor checks the "#!#" header, compares the three hex length digits with
 * the actual length, and recomputes the XOR checksum over everything before the last two digits.
 * It then looks up the message name in a fixed table. An unknown name yields MessageType Unknown
 * with no fields instead of an exception, while a malformed frame throws CcspMessageException.
 * Fields come from splitting the parameter text on single '#' characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TeldeLor.Api
{
    internal class CcspMessage
    {
        public enum MessageTypes
        {
            Unknown,
            Ack,
            Nak,
            IdentityResponse,
            RegisterReceiptResponse,
            SignatureResponse,
            StatusInformationResponse,
            StatusInformationResponseExtended,
        }

        public enum NakErrors
        {
            Unknown = -1,
            Ok = 0,
            InvalidLrc = 1,
            UnknownMessageType = 2,
            InvalidDataOrParameter = 3,
            InvalidSequence = 4,
            NotOperational = 6,
            InvalidPosId = 7,
            InternalError = 8,
            LicensesExceeded = 9,
            InternalStorageFull = 10,
            InvalidSequenceNumber = 11,
        }

        /// <summary>
        /// A table entry: HasParameters says whether fields follow the name, and the length of
        /// MessageName locates where they start.
        /// </summary>
        private class MessageInfo
        {
            public bool HasParameters { get; set; }
            public string MessageName { get; set; }
            public MessageTypes MessageType { get; set; }
        }

        private static readonly Dictionary<string, MessageInfo> MessageDictionary;

        private static readonly Regex FieldRegex;

        static CcspMessage()
        {
            // Keys are the three characters right after the first separator, so two-letter names
            // include their trailing '#', as in "IR#".
            MessageDictionary = new Dictionary<string, MessageInfo> {
                {"ACK",
                 new MessageInfo {
                     HasParameters = false,
                     MessageName = "ACK",
                     MessageType = MessageTypes.Ack
                 }},
                {"NAK",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "NAK",
                     MessageType = MessageTypes.Nak
                 }},
                {"IR#",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "IR",
                     MessageType = MessageTypes.IdentityResponse
                 }},
                {"RRR",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "RRR",
                     MessageType = MessageTypes.RegisterReceiptResponse
                 }},
                {"SR#",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "SR",
                     MessageType = MessageTypes.SignatureResponse
                 }},
                {"SIR",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "SIR",
                     MessageType = MessageTypes.StatusInformationResponse
                 }},
                {"SRX",
                 new MessageInfo {
                     HasParameters = true,
                     MessageName = "SRX",
                     MessageType = MessageTypes.StatusInformationResponseExtended
                 }}
            };
            // A field starts with a non-'#' character and continues over other characters or
            // doubled "##" pairs, stopping at a single '#'. Empty fields are skipped and "##" is
            // kept as is. Example: "12#ab##c#" yields "12" and "ab##c". The '#' is escaped because
            // the (?x) option treats it as the start of a comment.
            FieldRegex = new Regex(@"(?x)([^#](?:\#\#|[^#])*)", RegexOptions.Compiled);
        }

        /// <summary>
        /// Parameter fields in order, with doubled '#' kept; the list is empty for ACK and for
        /// unknown messages.
        /// </summary>
        public List<string> Fields { get; private set; }

        /// <summary>
        /// Is set if <see cref="MessageType"/> is Nak.
        /// </summary>
        public NakErrors Error { get; private set; }

        public MessageTypes MessageType { get; private set; }

        /// <summary>
        /// The same XOR of each character's low byte that the composer uses.
        /// </summary>
        private static byte CalculateLrc(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException();
            }
            byte lrc = 0;
            foreach (char c in message)
            {
                lrc = (byte)(lrc ^ (byte)(c & 0xff));
            }
            return lrc;
        }

        public CcspMessage(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            Fields = new List<string>();

            /* Check header */
            if (!message.StartsWith("#!#"))
            {
                throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidMessage);
            }

            // Strip CR
            int len = message.Length;
            // The CR is optional, and len is the frame length without it.
            if (message.EndsWith("\r"))
            {
                len--;
            }

            /* We expect at least header, length and lrc */
            if (len < 12)
            {
                // Twelve characters is the size of the shortest frame, e.g. "#!#00D#IQ#7D" without
                // its CR.
                throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidLength);
            }

            uint msgLen;
            // The declared length counts the CR, hence msgLen - 1 is compared with len. Example:
            // "#!#00D#IQ#7D\r" has 13 characters, so len is 12, and 0x00D - 1 = 12, so it passes.
            if (!uint.TryParse(message.Substring(3, 3), NumberStyles.HexNumber, null, out msgLen) || msgLen - 1 != len)
            {
                throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidLength);
            }

            byte lrc;
            // The last two characters before the CR are the checksum. It is recomputed over
            // everything in front of them, header and length included.
            if (!byte.TryParse(message.Substring(len - 2), NumberStyles.HexNumber, null, out lrc) ||
                CalculateLrc(message.Substring(0, len - 2)) != lrc)
            {
                throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidLrc);
            }

            MessageInfo mi;
            // Characters 7 to 9 follow "#!#", the length digits and a '#'.
            MessageDictionary.TryGetValue(message.Substring(7, 3), out mi);
            if (mi == null)
            {
                MessageType = MessageTypes.Unknown;
                return;
            }

            MessageType = mi.MessageType;

            if (mi.HasParameters)
            {
                // Skips the name and its separator: the result is 11 for "RRR" and 10 for "IR".
                int parSt = 7 + mi.MessageName.Length + 1;
                // Takes the text from parSt up to the final three characters of the frame as
                // received.
                string parameters = message.Substring(parSt, message.Length - parSt - 3);
                MatchCollection mc = FieldRegex.Matches(parameters);
                foreach (Match m in mc)
                {
                    Fields.Add(m.Value);
                }
                // Only a NAK sets Error; other messages leave it at its default value, Ok.
                if (MessageType == MessageTypes.Nak)
                {
                    int nakError;
                    // A NAK must carry exactly one integer field. Any integer is cast, so a code
                    // not listed in NakErrors is kept as its number.
                    if (Fields.Count != 1)
                    {
                        throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidDataOrParameter, "Too few parameters for Nak");
                    }
                    if (!int.TryParse(Fields[0], out nakError))
                    {
                        throw new Exceptions.CcspMessageException(Exceptions.CcspMessageException.ErrorType.InvalidDataOrParameter, "Could not parse Nak error code");
                    }
                    Error = (NakErrors) nakError;
                }
            }
        }
    }
}
