// Stand-in for the event arguments and delegates of the Nets BAXI .NET control (BBS.BAXI),
// only the members LorbeDor.Integration.Baxi.Lib reads or sets.
using System;

namespace BBS.BAXI
{
    public delegate void LocalModeEventHandler(object sender, LocalModeEventArgs args);
    public delegate void BaxiErrorEventHandler(object sender, BaxiErrorEventArgs args);
    public delegate void TerminalReadyEventHandler(object sender, TerminalReadyEventArgs args);
    public delegate void DisplayTextEventHandler(object sender, DisplayTextEventArgs args);
    public delegate void PrintTextEventHandler(object sender, PrintTextEventArgs args);
    public delegate void JsonReceivedHandler(object sender, JsonReceivedArgs args);

    public class TransferAmountArgs
    {
        public string OperID { get; set; }
        public int Amount1 { get; set; }
        public int Type1 { get; set; }
        public int Amount2 { get; set; }
        public int Type2 { get; set; }
        public int Amount3 { get; set; }
        public int Type3 { get; set; }
        public string HostData { get; set; }
        public string ArticleDetails { get; set; }
        public string PaymentConditionCode { get; set; }
        public string AuthCode { get; set; }
        public string OptionalData { get; set; }
    }

    public class AdministrationArgs
    {
        public int AdmCode { get; set; }
        public string OperID { get; set; }
    }

    /// <summary>Result of a local-mode request: 0 financial OK, 1 administrative OK, 2 rejected/cancelled.</summary>
    public class LocalModeEventArgs : EventArgs
    {
        public int Result { get; set; }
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
        public string SequenceNumber { get; set; }
        public string SessionNumber { get; set; }
        public string StanAuth { get; set; }
        public int SurchargeAmount { get; set; }
        public string TCC { get; set; }
        public string TerminalID { get; set; }
        public string Timestamp { get; set; }
        public int TipAmount { get; set; }
        public int TotalAmount { get; set; }
        public string TruncatedPan { get; set; }
        public string TSI { get; set; }
        public string TVR { get; set; }
        public int VerificationMethod { get; set; }
        public string XZCounter { get; set; }
    }

    public class BaxiErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorString { get; set; }
    }

    public class TerminalReadyEventArgs : EventArgs { }

    public class DisplayTextEventArgs : EventArgs
    {
        public string DisplayText { get; set; }
    }

    public class PrintTextEventArgs : EventArgs
    {
        public string PrintText { get; set; }
    }

    public class JsonReceivedArgs : EventArgs { }
}
