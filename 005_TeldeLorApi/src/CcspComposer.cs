/*
 * Builds the outgoing protocol frames as strings. Every frame is "#!#", a three-digit upper-case
 * hex total length, then '#'-separated data, then a two-digit hex XOR checksum of all preceding
 * characters and a carriage return. The simple requests are returned as fixed literals in that
 * layout. The receipt header and register-receipt messages write their fields through the shared
 * receipt-field writer, whose version argument picks the field layout, and then wrap the data with
 * length and checksum.
 */
using System;
using System.Text;
using TeldeLor.Api;

namespace TeldeLor.Api
{
    internal static class CcspComposer
    {
        /// <summary>
        /// Appends the receipt fields, each followed by '#'. A '#' inside PosId is doubled so it
        /// can be told apart from a separator. Version 1 adds two single-space fields after PosId
        /// and version 2 does not. Null VAT values are written as a single space, so no field is
        /// ever sent empty.
        /// </summary>
        private static void ComposeReceiptData(int version, ReceiptData r, StringBuilder sbData)
        {
            sbData.Append(r.DateTime);
            sbData.Append('#');
            sbData.Append(r.ReceiptId);
            sbData.Append('#');
            sbData.Append(r.PosId.Replace("#", "##"));
            if (version == 1)
            {
                sbData.Append("# # #");
            }
            else
            {
                sbData.Append('#');
            }
            sbData.Append(r.OrganisationNumber);
            sbData.Append('#');
            sbData.Append(r.ReceiptTotal);
            sbData.Append('#');
            sbData.Append(r.NegativeTotal);
            sbData.Append('#');
            sbData.Append(r.ReceiptType);
            sbData.Append('#');
            sbData.Append(r.Vat1 ?? " ");
            sbData.Append('#');
            sbData.Append(r.Vat2 ?? " ");
            sbData.Append('#');
            sbData.Append(r.Vat3 ?? " ");
            sbData.Append('#');
            sbData.Append(r.Vat4 ?? " ");
            sbData.Append('#');
        }

        private const int HeaderSize = 6;
        private const int EomSize = 3;

        /// <summary>
        /// XOR of the low eight bits of every character, so an empty string yields 0. Example: "AB"
        /// gives 0x41 ^ 0x42 = 0x03.
        /// </summary>
        public static byte CalculateLrc(string message)
        {
            if (message == null)
            {
                throw new System.ArgumentNullException();
            }
            byte lrc = 0;
            foreach (char c in message)
            {
                lrc = (byte)(lrc ^ (byte)(c & 0xff));
            }
            return lrc;
        }

        public static string ComposeIdentityRequest()
        {
            return "#!#00D#IQ#7D\r";
        }

        public static string ComposeReceiptHeader(ReceiptData r)
        {
            var msgData = new StringBuilder("#RH#");
            ComposeReceiptData(1, r, msgData);
            // Total frame length is 6 for "#!#" and the three length digits, plus the data, plus 3
            // for two checksum digits and the CR. Example: 20 data characters give 29, written as
            // "01D".
            var whole = HeaderSize + msgData.Length + EomSize;
            var message = new StringBuilder("#!#", whole);
            message.Append(whole.ToString("X3"));
            message.Append(msgData);
            // The checksum covers the header and length digits as well as the data, so it can only
            // be taken after both are appended.
            byte lrc = CalculateLrc(message.ToString());
            message.Append(lrc.ToString("X2"));
            message.Append('\r');
            return message.ToString();
        }

        public static string ComposeRegisterReceipt(uint serial, bool isNewSession, ReceiptData r)
        {
            var msgData = new StringBuilder("#RR#");
            msgData.Append(serial);
            msgData.Append("#");
            ComposeReceiptData(2, r, msgData);
            // The session flag is its own field after the receipt fields, which already end with
            // '#'.
            msgData.Append(isNewSession ? "1#" : "0#");
            var whole = HeaderSize + msgData.Length + EomSize;
            var message = new StringBuilder("#!#", whole);
            message.Append(whole.ToString("X3"));
            message.Append(msgData);
            byte lrc = CalculateLrc(message.ToString());
            message.Append(lrc.ToString("X2"));
            message.Append('\r');
            return message.ToString();
        }

        public static string ComposeSignatureRequest()
        {
            return "#!#00D#SQ#67\r";
        }

        public static string ComposeStartReceipt()
        {
            return "#!#00D#ST#62\r";
        }

        public static string ComposeStatusInformationRequest()
        {
            return "#!#00E#SIQ#2F\r";
        }

        public static string ComposeStatusInformationRequestExtended()
        {
            return "#!#00E#SQX#3E\r";
        }
    }
}
