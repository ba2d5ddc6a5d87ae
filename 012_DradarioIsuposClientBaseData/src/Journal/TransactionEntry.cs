/*
 * A journal record for a transaction, stored through custom ISerializable handling in the same
 * pattern as EventEntry. GetObjectData writes ten named values, and the special constructor reads
 * back whichever names the stream contains. Unknown names are skipped, and missing ones leave
 * defaults such as 0 for ReceiptNumber and both amounts. Unlike EventEntry, no cast is guarded, so
 * a stored value of the wrong type makes deserialization throw.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    [Serializable]
    public class TransactionEntry : DataEntry, ISerializable
    {

        public DateTime Timestamp { get; set; }
        public string Legal { get; set; }
        public string Username { get; set; }

        public LorbeDorTransactionType TransactionType { get; set; }
        /// <summary>
        /// Read back by unboxing to int, so a value stored under this name as a long or string
        /// throws InvalidCastException.
        /// </summary>
        public int ReceiptNumber { get; set; }
        public string Signature { get; set; }
        public string KeyVersion { get; set; }

        /// <summary>
        /// The two totals are stored separately; nothing here checks them against each other or
        /// against AmountType.
        /// </summary>
        public decimal TotalAmountIncludingVat { get; set; }
        public decimal TotalAmountExcludingVat { get; set; }

        public TransactionAmountType AmountType { get; set; }


        public TransactionEntry() : base() {

        }

        #region Serialize Deserialize
        //Used for Deserialize from file
        //Serializable, see https://msdn.microsoft.com/sv-se/library/4abshz27(v=vs.110).aspx

        public TransactionEntry(SerializationInfo info, StreamingContext ctxt) :base()
        {
            // Walking the entries lets data that lacks a name still load, with that property left
            // at its default.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "Timestamp":
                        Timestamp = (DateTime)enumerator.Value;
                        break;
                    case "Legal":
                        this.Legal = (string)enumerator.Value;
                        break;
                    case "Username":
                        this.Username = (string)enumerator.Value;
                        break;
                    case "TransactionType":
                        // An unguarded unboxing: a stored value that is neither this enum nor its
                        // underlying type throws and ends the whole load.
                        TransactionType = (LorbeDorTransactionType)enumerator.Value;

                        break;
                    case "ReceiptNumber":
                        ReceiptNumber = (int)enumerator.Value;
                        break;
                    case "Signature":
                        Signature = (string)enumerator.Value;
                        break;
                    case "KeyVersion":
                        KeyVersion = (string)enumerator.Value;
                        break;
                    case "TotalAmountIncludingVat":
                        TotalAmountIncludingVat = (decimal)enumerator.Value;
                        break;
                    case "TotalAmountExcludingVat":
                        TotalAmountExcludingVat = (decimal)enumerator.Value;
                        break;
                    case "AmountType":
                        AmountType = (TransactionAmountType)enumerator.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// These names must match the constructor's case labels exactly, or the value is written
        /// but never read back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Timestamp", Timestamp);
            info.AddValue("Legal", Legal);
            info.AddValue("Username", Username);
            info.AddValue("TransactionType", TransactionType);
            info.AddValue("ReceiptNumber", ReceiptNumber);
            info.AddValue("Signature", Signature);
            info.AddValue("KeyVersion", KeyVersion);
            info.AddValue("TotalAmountIncludingVat", TotalAmountIncludingVat);
            info.AddValue("TotalAmountExcludingVat", TotalAmountExcludingVat);
            info.AddValue("AmountType", AmountType);
        }
        #endregion

    }
}
