/*
 * Carries the details of a finished transaction to event handlers, as an EventArgs subclass made
 * only of settable properties for card, terminal, amount and result data. The class does no
 * validation or conversion, so until the raiser assigns them, strings stay null, ints stay zero
 * and the enum properties hold the value 0.
 */
using System;

namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// Event arguments produced when a transaction is completed.
    /// </summary>
    public class TransactionEndedEventArgs : EventArgs
    {
        public TransactionTypeEnum TransactionType { get; set; }

        public string AccountType { get; set; }

        public int AccumulatorUpdate { get; set; }

        public string AcquirerMerchantID { get; set; }

        public string AED { get; set; }

        public string AID { get; set; }

        public string ATC { get; set; }

        public string BankAgent { get; set; }

        public string CardIssuerName { get; set; }

        public string EncryptedPAN { get; set; }

        public string IAC { get; set; }

        public int IssuerId { get; set; }

        public string LocalModeResultData { get; set; }

        public string OptionalData { get; set; }

        public string OrganisationNumber { get; set; }

        public string RejectionReason { get; set; }

        public int RejectionSource { get; set; }

        public string ResponseCode { get; set; }

        /// <summary>
        /// Result is a typed enum while ResponseCode stays a raw string, and nothing here keeps the
        /// two consistent.
        /// </summary>
        public TransactionResultEnum Result { get; set; }

        public string SequenceNumber { get; set; }

        public string SessionNumber { get; set; }

        public string StanAuth { get; set; }

        public int SurchargeAmount { get; set; }

        public string TCC { get; set; }

        public string TerminalID { get; set; }

        public string Timestamp { get; set; }

        public int TipAmount { get; set; }

        /// <summary>
        /// No unit is stated for these amounts, and TotalAmount is stored as given rather than
        /// computed from TipAmount or SurchargeAmount.
        /// </summary>
        public int TotalAmount { get; set; }

        public string TruncatedPan { get; set; }

        public string TSI { get; set; }

        public string TVR { get; set; }

        public VerificationMethodEnum VerificationMethod { get; set; }

        public string XZCounter { get; set; }
    }
}
