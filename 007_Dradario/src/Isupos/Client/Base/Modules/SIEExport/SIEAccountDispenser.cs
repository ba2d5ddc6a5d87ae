/*
 * Turns receipts and invoices into per-account amounts for an SIE transaction list, using accounts
 * looked up in an SIEConfig. AddReceipt and AddInvoice each run a fixed series of private steps.
 * These steps pick an account for each payment, tax line, rounding, article and voucher item, and
 * pass a signed amount to AddToTrans. AddToTrans keeps one entry per account number in TransList
 * and sums into it, so every receipt added to the same dispenser accumulates there. Payments are
 * added as positive amounts, while tax, rounding and article revenue are added as negative ones; a
 * step with no account or a zero amount usually only logs.
 */
using System;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEAccountDispenser
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SIEConfig Config { get; set; }
        public SIETransEntryList TransList { get; set; }

        /// <summary>
        /// The list is created here and given the config's ObjectConfig and VerificationFormat, so
        /// cfg must not be null. The list keeps the values assigned here even if Config is replaced
        /// later.
        /// </summary>
        public SIEAccountDispenser(SIEConfig cfg)
        {
            this.TransList = new SIETransEntryList();
            this.Config = cfg;
            this.TransList.ObjectConfig = cfg.ObjectConfig;
            this.TransList.VerificationFormat = cfg.VerificationFormat;
        }

        public void AddReceipt(ReceiptEntry receipt)
        {
            // Refresh runs before any total is read; the invoice path does not call it.
            receipt.Refresh();

            // Because AddToTrans sums per account, the order of these steps changes no totals. It
            // only sets the order in which new accounts first appear in TransList.
            AddPayment(receipt);
            AddVat(receipt);
            AddRounding(receipt);
            AddArticles(receipt);
            AddVouchers(receipt);

            return;
        }

        public void AddInvoice(ReceiptEntry receipt)
        {
            // Invoices book their net total to the Invoice asset account instead of using
            // per-payment accounts. They also skip the rounding and voucher steps.
            AddInvoicePayment(receipt);
            AddVat(receipt);
            AddArticles(receipt);
        }

        private void AddInvoicePayment(ReceiptEntry receipt)
        {
            var account = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.Invoice);

            // With no Invoice account, or a net total of zero, nothing is booked and only a debug
            // line is written.
            if (account != null && receipt.TotalNetPrice != 0)
            {
                AddToTrans(account, receipt.TotalNetPrice);
            }
            else
            {
                log.DebugFormat("Invoice: {0} {1}", receipt.ReceiptNumber, receipt.TotalNetPrice);
            }
        }

        private void AddPayment(ReceiptEntry receipt)
        {
            // Ensures the tip is added at most once, even when the receipt has several card
            // payments.
            var gratuityBooked = false;
            foreach (var payment in receipt.Payments)
            {
                SIEAccount account;
                if (payment.PaymentType == ReceiptPaymentEnum.CreditCard)
                {
                    // A null card identifier is passed on as an empty string, so the card lookup
                    // always gets a string.
                    account = this.Config.GetCardAssetAccount(receipt.CardAID == null ? "" : receipt.CardAID);
                }
                else
                {
                    // Non-card payments are mapped through ToSIEAssetAccountTypeEnum, which turns
                    // any type it does not list into Invoice.
                    account = this.Config.GetAssetAccount(SIEAssetAccount.ToSIEAssetAccountTypeEnum(payment.PaymentType));
                }
                
                if (payment.Amount != 0 && account != null)
                {
                    AddToTrans(account, payment.Amount);
                }
                else
                {
                    log.DebugFormat("CreditCard: {0} {1}", receipt.ReceiptNumber, payment.Amount);
                }

                // Gratuity is the card terminal's tip, so it is added once, to the card payment's
                // account.
                if (receipt.Gratuity != 0 && !gratuityBooked && payment.PaymentType == ReceiptPaymentEnum.CreditCard)
                {
                    gratuityBooked = true;
                    // The flag is set before the null check, so a missing card account still stops
                    // later card payments from booking the tip.
                    if (account != null)
                    {
                        AddToTrans(account, receipt.Gratuity);
                    }
                    else
                    {
                        log.DebugFormat("Gratuity: {0} {1}", receipt.ReceiptNumber, receipt.Gratuity);
                    }
                }
            }

            // Change handed back is taken off the Cash account. For example, a cash payment of 100
            // with Exchange 20 leaves the Cash entry at 80.
            if (receipt.Exchange != 0)
            {
                var account = Config.GetAssetAccount(SIEAssetAccountTypeEnum.Cash);
                if (account != null)
                {
                    AddToTrans(account, -receipt.Exchange);
                }
                else
                {
                    log.DebugFormat("Cash: {0} {1}", receipt.ReceiptNumber, receipt.Exchange);
                }
            }

            // The tip added to the card account is offset on Cash. For example, a card payment of
            // 100 with Gratuity 10 gives the card account 110 and Cash -10.
            if (receipt.Gratuity != 0)
            {
                var account = Config.GetAssetAccount(SIEAssetAccountTypeEnum.Cash);
                if (account != null)
                {
                    AddToTrans(account, -receipt.Gratuity);
                }
                else
                {
                    log.DebugFormat("Gratuity: {0} {1}", receipt.ReceiptNumber, receipt.Gratuity);
                }
            }
        }

        /// <summary>
        /// Books each article's tax as a negative amount on a debt account; each article books at
        /// most one kind of tax.
        /// </summary>
        private void AddVat(ReceiptEntry receipt)
        {
            foreach (var article in receipt.Articles)
            {
                var accountMargin = Config.GetDebtAccount(article.MarginProfitTax);
                var accountVat = Config.GetDebtAccount(article.Vat);
                // A margin account with a non-zero MarginProfitTaxSum takes precedence. In that
                // case the article's totVat is not booked, even when it is non-zero.
                if (accountMargin != null && article.MarginProfitTaxSum != 0)
                {
                    AddToTrans(accountMargin, -article.MarginProfitTaxSum);
                }
                else if (accountVat != null && article.totVat != 0)
                {
                    AddToTrans(accountVat, -article.totVat);
                }
                else
                {
                    log.DebugFormat("Margin: {0} {1}", receipt.ReceiptNumber, article.totVat);
                }
            }
        }

        /// <summary>
        /// Rounding is booked with its sign reversed, so Rounding 0.40 adds -0.40 to the revenue
        /// correction account.
        /// </summary>
        private void AddRounding(ReceiptEntry receipt)
        {
            if (receipt.Rounding != 0)
            {
                var account = this.Config.GetRevenueCorrectionAccount(SIERevenueCorrectionType.Rounding);
                if (account != null)
                {
                    AddToTrans(account, -receipt.Rounding);
                }
                else
                {
                    log.DebugFormat("Rounding: {0} {1}", receipt.ReceiptNumber, -receipt.Rounding);
                }
            }
        }

        private void AddArticles(ReceiptEntry receipt)
        {
            foreach (var article in receipt.Articles)
            {
                // The profit account is found by the article's group name together with its
                // Account value as a string. Revenue is booked as the negative ex-VAT sum.
                var account = this.Config.GetProfitAccount(article.GroupName, article.Account.ToString());
                if (account != null && article.PriceSumExVat != 0)
                {
                    AddToTrans(account, -article.PriceSumExVat);
                }
                else
                {
                    log.DebugFormat("Profit: {0} {1}", receipt.ReceiptNumber, -article.PriceSumExVat);
                }
            }
        }

        private void AddVouchers(ReceiptEntry receipt)
        {
            var accountNet = this.Config.GetVoucherBalanceAccount(SIEVoucherBalanceAccountType.Net);
            var accountVat = this.Config.GetVoucherBalanceAccount(SIEVoucherBalanceAccountType.Vat);
            // Both voucher balance accounts are required; without either one, the whole step is
            // skipped, including the article bookings below.
            if ((accountNet == null) || (accountVat == null))
            {
                return;
            }
            // For each payment with positive UsedVatAmount, that VAT moves from the Vat balance
            // account to the debt account for the payment's VatRate. Used VAT of 12 gives the debt
            // account +12 and the Vat balance account -12. The Vat side is booked even when no
            // debt account is found.
            foreach (var payment in receipt.Payments.Where(pmt => pmt.UsedVatAmount > 0))
            {
                var accountUsed = this.Config.GetDebtAccount(payment.VatRate);
                if (accountUsed != null)
                {
                    AddToTrans(accountUsed, payment.UsedVatAmount);
                }
                if (accountVat != null)
                {
                    AddToTrans(accountVat, -payment.UsedVatAmount);
                }
            }
            // A sold voucher-type article is booked negative at its price including VAT on the
            // asset account. Its ex-VAT and VAT parts then go positive to the Net and Vat balance
            // accounts. A gift card at 125, made up of 100 plus 25 VAT, gives -125, +100 and +25,
            // which sums to zero.
            foreach (var article in receipt.Articles)
            {
                switch (article.ArticleType)
                {
                    case ArticleTypeEnum.GiftCard:
                        var accountGiftcard = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.InternalGiftCard);
                        if (accountGiftcard != null)
                        {
                            AddToTrans(accountGiftcard, -article.PriceSumIncVat);
                        }
                        break;
                    case ArticleTypeEnum.Coupon:
                        var accountDiscount = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.InternalGiftCard);
                        if (accountDiscount != null)
                        {
                            AddToTrans(accountDiscount, -article.PriceSumIncVat);
                        }
                        break;
                    case ArticleTypeEnum.ValueCard:
                        var accountCoupon = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.InternalGiftCard);
                        if (accountCoupon != null)
                        {
                            AddToTrans(accountCoupon, -article.PriceSumIncVat);
                        }
                        break;
                    case ArticleTypeEnum.Prepay:
                        var accountPlastic = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.InternalGiftCard);
                        if (accountPlastic != null)
                        {
                            AddToTrans(accountPlastic, -article.PriceSumIncVat);
                        }
                        break;
                    case ArticleTypeEnum.CashRefundSlip:
                        var accountRounding = this.Config.GetAssetAccount(SIEAssetAccountTypeEnum.InternalGiftCard);
                        if (accountRounding != null)
                        {
                            AddToTrans(accountRounding, -article.PriceSumIncVat);
                        }
                        break;
                    default:
                        break;
                }
                // This test repeats the five types of the switch. The Net and Vat bookings do not
                // depend on whether the asset account above was found.
                if (article.ArticleType == ArticleTypeEnum.GiftCard ||
                    article.ArticleType == ArticleTypeEnum.Coupon ||
                    article.ArticleType == ArticleTypeEnum.ValueCard ||
                    article.ArticleType == ArticleTypeEnum.Prepay ||
                    article.ArticleType == ArticleTypeEnum.CashRefundSlip)
                {
                    if ((accountNet != null) && (accountVat != null))
                    {
                        AddToTrans(accountNet, article.PriceSumExVat);
                        AddToTrans(accountVat, article.totVat);
                    }
                }
            }
        }

        /// <summary>
        /// Entries are matched by account number string, so two account objects with the same
        /// number share one entry. The first use appends an entry and later uses add to it. Callers
        /// check account for null because account.Account is read here.
        /// </summary>
        private void AddToTrans(SIEAccount account, decimal amount)
        {
            var match = this.TransList.Find(x => x.AccountNumber == account.Account);
            if (match != null)
            {
                match.Amount += amount;
            }
            else
            {
                this.TransList.Add(new SIETransEntry { AccountNumber = account.Account, Amount = amount });
            }
        }
    }
}
