/*
 * Asset account for the SIE export, tagged with the kind of payment it receives. It also offers a
 * static mapping from receipt payment types to those kinds, which the dispenser uses to find the
 * account for non-card payments.
 */
using System;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEAssetAccount : SIEAccount
    {
        public SIEAssetAccountTypeEnum Type { get; set; }
        public bool IsDefaultAssetAccount { get; set; }

        public override string ToString()
        {
            return string.Format("AssetAccount: {0} [{1}, {2}]", Name, Account, Type.ToString());
        }

        /// <summary>
        /// Each listed payment type maps to the asset type of the same name. Any value not listed
        /// falls through to Invoice, so such a payment is booked on the Invoice account if one is
        /// configured.
        /// </summary>
        public static SIEAssetAccountTypeEnum ToSIEAssetAccountTypeEnum(ReceiptPaymentEnum payment)
        {
            switch (payment)
            {
                case ReceiptPaymentEnum.Cash: return SIEAssetAccountTypeEnum.Cash;
                case ReceiptPaymentEnum.Check: return SIEAssetAccountTypeEnum.Check;
                case ReceiptPaymentEnum.Coupon: return SIEAssetAccountTypeEnum.Coupon;
                case ReceiptPaymentEnum.CreditCard: return SIEAssetAccountTypeEnum.CreditCard;
                case ReceiptPaymentEnum.ExternalGiftCard: return SIEAssetAccountTypeEnum.ExternalGiftCard; 
                case ReceiptPaymentEnum.InternalGiftCard: return SIEAssetAccountTypeEnum.InternalGiftCard;

                // Exchange and Rounding have asset types here too. The dispenser, however, books
                // change on Cash and rounding on a revenue correction account.
                case ReceiptPaymentEnum.Exchange: return SIEAssetAccountTypeEnum.Exchange;
                case ReceiptPaymentEnum.Rounding: return SIEAssetAccountTypeEnum.Rounding;
                case ReceiptPaymentEnum.Prepay: return SIEAssetAccountTypeEnum.Prepay;
                case ReceiptPaymentEnum.ValueCard: return SIEAssetAccountTypeEnum.ValueCard;
                case ReceiptPaymentEnum.Own0: return SIEAssetAccountTypeEnum.Own0;
                case ReceiptPaymentEnum.Own1: return SIEAssetAccountTypeEnum.Own1;
                case ReceiptPaymentEnum.Own2: return SIEAssetAccountTypeEnum.Own2;
                case ReceiptPaymentEnum.Own3: return SIEAssetAccountTypeEnum.Own3;
                case ReceiptPaymentEnum.Klarna: return SIEAssetAccountTypeEnum.Klarna;
                case ReceiptPaymentEnum.CashRefundSlip: return SIEAssetAccountTypeEnum.CashRefundSlip;
            }
            return SIEAssetAccountTypeEnum.Invoice;
        }
    }
}
