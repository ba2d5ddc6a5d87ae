/*
 * Serializable record of one payment on a receipt: amount, type, reference, VAT rate and credit
 * data. It also holds optional provider entries for Swish, Vipps, third-party invoice and Soldatix
 * BNPL, which stay null unless set. UsedVatAmount is derived from Amount and VatRate.
 */
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using FenviFen;
using Newtonsoft.Json;
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    [Serializable]
    public class ReceiptPayment
    {
        public decimal Amount { get; set; }
        public ReceiptPaymentEnum PaymentType { get; set; }
        public string Reference { get; set; }
        public string PaymentCode { get; set; }
        public decimal VatRate { get; set; }
        public decimal CreditLeft { get; set; }
        public bool CreditLimitEnabled { get; set; }

        /// <summary>
        /// Takes the VAT out of a VAT-inclusive amount, with VatRate as a percentage. For example,
        /// 125.00 at 25 gives 125.00 - 100.00 = 25.00. A rate of 0 gives 0.00, and a negative
        /// Amount gives negative VAT.
        /// </summary>
        public decimal UsedVatAmount => Math.Round(Amount - (Amount / (1.00M + VatRate / 100M)), 2);

        public string ApplicationProviderName { get; set; }
        public string Name { get; set; }
        public int? BookkeepingAccount { get; set; }

        public string NameAlias { get; set; }
        public SwishPaymentEntry SwishPayment { get; set; }

        public VippsPaymentEntry VippsPayment { get; set; }

        public ThirdPartyInvoiceEntry ThirdPartyInvoice { get; set; }
        public SoldatixBnplPaymentEntry SoldatixBnplPayment { get; set; }
        public bool Paid { get; set; }
    }
}
