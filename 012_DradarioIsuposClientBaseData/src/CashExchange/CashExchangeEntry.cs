/*
 * Records one cash movement in or out of the register and writes and reads it by name through
 * ISerializable. The key names are held in private constants that both directions share.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using System;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.CashExchange
{
    [Serializable]
    public class CashExchangeEntry : Common.DataEntry, ISerializable
    {
        public enum CashExchangeEntryType
        {
            CashIn,
            CashOut,
            CashToFloat
        }
        /// <summary>
        /// These keys are shared by GetObjectData and the deserializing constructor; renaming one
        /// means data written under the old key is skipped on read.
        /// </summary>
        private const string _dateOfTransactionName = "_DateOfTransactionUtc";
        private const string _amountName = "_Amount";
        private const string _accountedName = "_Accounted";
        private const string _typeName = "_Type";
        private const string _legalName = "_Legal";

        public CashExchangeEntry()
        {
        }

        public DateTime DateOfTransactionUtc { get; set; }

        public decimal Amount { get; set; }

        public bool Accounted { get; set; }

        public CashExchangeEntryType Type { get; set; }

        public string Legal { get; set; }

        /// <summary>
        /// Walks every stored entry and copies only known keys. Unknown keys are ignored, and a
        /// missing key leaves its property at its default, such as Accounted being false.
        /// </summary>
        public CashExchangeEntry(SerializationInfo info, StreamingContext ctxt)
        {
            var enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case _dateOfTransactionName: DateOfTransactionUtc = (DateTime)enumerator.Value; break;
                    case _amountName: Amount = (decimal)enumerator.Value; break;
                    case _accountedName: Accounted = (bool)enumerator.Value; break;
                    case _typeName: Type = (CashExchangeEntryType)enumerator.Value; break;
                    case _legalName: Legal = (string)enumerator.Value; break;
                }
            }
        }

        /// <summary>
        /// Writes only these five values; DatastoreId and the DataEntry flags are not stored, so an
        /// entry read back gets the base constructor's defaults.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_dateOfTransactionName, DateOfTransactionUtc);
            info.AddValue(_amountName, Amount);
            info.AddValue(_accountedName, Accounted);
            info.AddValue(_typeName, Type);
            info.AddValue(_legalName, Legal);
        }
    }
}
