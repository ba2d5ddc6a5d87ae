/*
 * Decides whether a receipt payment is a council contribution and whether a customer qualifies for
 * it, then builds a third-party invoice for it through a dialog. Eligibility flows from
 * IsValidCouncilContribution into ValidAge, which parses the identity number with SsnValidator and
 * checks the computed age against the configured inclusive range.
 * ValidateCouncilContributionPayment runs the checks in a fixed order and reports the first
 * failure as a state value. GetInvoice reads the customer's name and identity without a null
 * check, so it expects a customer that has already passed validation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice;

namespace Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution
{
    public static class Manager
    {
        #region public methods

        /// <summary>
        /// True only when the payment type configured for this contribution equals the given one.
        /// </summary>
        public static bool IsCouncilContributionPayment(ReceiptPaymentEnum paymentType)
        {
            return Settings.MappedTo == paymentType;
        }

        /// <summary>
        /// A disabled feature and blank or whitespace input both give false before any parsing is
        /// attempted.
        /// </summary>
        public static bool IsValidCouncilContribution(string ssn)
        {
            if (!Settings.CouncilContributionEnabled)
            {
                return false;
            }

            if(string.IsNullOrWhiteSpace(ssn))
            {
                return false;
            }

            return ValidAge(ssn);
        }

        public static bool ValidAge(string ssn)
        {
            var validator = new SsnValidator(ssn);
            // An identity number that fails parsing is rejected without reading BirthDate.
            return validator.IsValid && ValidAge(validator.BirthDate);
        }

        public static bool ValidAge(DateTime birthDate)
        {
            var age = Age(birthDate, Settings.UseAbsoluteAge);
            // Both bounds are inclusive: with MinAge 65 and MaxAge 100, ages 65 and 100 pass and
            // 64 fails.
            return age >= Settings.MinAge && age <= Settings.MaxAge;
        }

        /// <summary>
        /// The checks run in this order and the first failing one decides the state. A customer
        /// with an empty CorporateIdentity is reported as InvalidAge rather than as a separate
        /// state.
        /// </summary>
        public static ValidateCouncilContributionPaymentState ValidateCouncilContributionPayment(CustomerEntry customer, decimal amount)
        {
            if (!Settings.CouncilContributionEnabled)
            {
                return ValidateCouncilContributionPaymentState.NotEnabled;
            }

            if (customer == null)
            {
                return ValidateCouncilContributionPaymentState.CustomerNotSet;
            }

            if (!IsValidCouncilContribution(customer.CorporateIdentity))
            {
                return ValidateCouncilContributionPaymentState.InvalidAge;
            }

            if (amount < Settings.MinAmount)
            {
                return ValidateCouncilContributionPaymentState.UnderMinimumAmount;
            }

            return ValidateCouncilContributionPaymentState.Valid;
        }

        public static ThirdPartyInvoiceEntry GetInvoice(CustomerEntry customer, decimal maxAmount)
        {
            // The invoice type follows whichever invoicing integration is enabled. The first row
            // is a text-only line naming the customer the payment concerns.
            var invoice = new ThirdPartyInvoiceEntry(GetCurrentType())
            {
                Articles = new List<ThirdPartyInvoiceArticleEntry>
                {
                    new ThirdPartyInvoiceArticleEntry
                    {
                        IsTextRow = true,
                        ArticleText = Settings.PaymentName + " avser " + customer.Name + ", " + customer.CorporateIdentity
                    }
                },
                CustomerId = Settings.InvoiceCustomerNumber
            };

            // If no active article exists for the configured number, the invoice carries only the
            // text row and no priced line.
            var article = Cashier.DS.ArticleDatastore.GetActiveArticleEntry(Settings.ArticleNumber);
            if (article != null)
            {
                invoice.Articles.Add(new ThirdPartyInvoiceArticleEntry()
                {
                    ArticleNumber = article.ArticleNumber,
                    ArticleText = article.Name,
                    Quantity = 1,
                    UnitPrice = maxAmount
                });
            }

            // Cancelling returns null, so callers must treat null as an aborted payment. The using
            // block disposes the dialog on both paths.
            using (var dialog = new InvoiceDraftDialog(invoice, maxAmount))
            {
                dialog.Caption.Text = Settings.PaymentName;
                dialog.CustomerNameLabel.Text = "Företagsnamn:";
                dialog.CustomerNumberLabel.Text = "Företagsnummer:";
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return null;
                }

                // The draft as edited in the dialog replaces the locally built invoice.
                invoice = dialog.InvoiceDraft;
            }

            return invoice;
        }

        #endregion

        #region private helper methods

        private static ThirdPartyInvoiceType GetCurrentType()
        {
            return Cashier.VismaEAccounting.IsEnabled ? ThirdPartyInvoiceType.VismaEekonomi : ThirdPartyInvoiceType.PayexAktivera;
        }

        /// <summary>
        /// Without useAbsoluteDate the age is the plain difference of calendar years. With it, one
        /// is subtracted while today's day of year is still before the birth day of year. For
        /// example, a year difference of 20 with birth day 200 and today day 150 gives 19.
        /// </summary>
        private static int Age(DateTime birthDate, bool useAbsoluteDate)
        {
            var age = DateTime.Now.Year - birthDate.Year;
            if (useAbsoluteDate)
            {
                if (DateTime.Now.DayOfYear < birthDate.DayOfYear)
                {
                    age--;
                }
            }

            return age;
        }

        #endregion

        #region private data members

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #endregion



    }
}
