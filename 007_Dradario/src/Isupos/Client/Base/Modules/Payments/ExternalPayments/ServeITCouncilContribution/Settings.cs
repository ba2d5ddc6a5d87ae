using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution
{
    /// <summary>
    /// Static facade over the cashier setting store for the council contribution payment; each
    /// property reads or writes one "Integration.CouncilContribution.*" key.
    /// </summary>
    public static class Settings
    {
        public static bool CouncilContributionEnabled
        {
            get { return Cashier.GetSetting<bool>("Integration.CouncilContribution.Enabled", false); }
            set { Cashier.SetSetting("Integration.CouncilContribution.Enabled", value); }
        }

        /// <summary>The payment type the contribution is taken as; null when none is mapped.</summary>
        public static ReceiptPaymentEnum? MappedTo
        {
            get { return Cashier.GetSetting<ReceiptPaymentEnum?>("Integration.CouncilContribution.MappedTo", null); }
            set { Cashier.SetSetting("Integration.CouncilContribution.MappedTo", value); }
        }

        public static string PaymentName
        {
            get { return Cashier.GetSetting("Integration.CouncilContribution.PaymentName", "Kommunbidrag"); }
            set { Cashier.SetSetting("Integration.CouncilContribution.PaymentName", value); }
        }

        /// <summary>Youngest age (inclusive) that may use the contribution.</summary>
        public static int MinAge
        {
            get { return Cashier.GetSetting<int>("Integration.CouncilContribution.MinAge", 0); }
            set { Cashier.SetSetting("Integration.CouncilContribution.MinAge", value); }
        }

        /// <summary>Oldest age (inclusive) that may use the contribution.</summary>
        public static int MaxAge
        {
            get { return Cashier.GetSetting<int>("Integration.CouncilContribution.MaxAge", 120); }
            set { Cashier.SetSetting("Integration.CouncilContribution.MaxAge", value); }
        }

        /// <summary>When true the age counts whole years from the birth date, otherwise the year difference.</summary>
        public static bool UseAbsoluteAge
        {
            get { return Cashier.GetSetting<bool>("Integration.CouncilContribution.UseAbsoluteAge", false); }
            set { Cashier.SetSetting("Integration.CouncilContribution.UseAbsoluteAge", value); }
        }

        public static decimal MinAmount
        {
            get { return Cashier.GetSetting<decimal>("Integration.CouncilContribution.MinAmount", 0M); }
            set { Cashier.SetSetting("Integration.CouncilContribution.MinAmount", value); }
        }

        /// <summary>The customer (the council) the contribution invoice is sent to.</summary>
        public static string InvoiceCustomerNumber
        {
            get { return Cashier.GetSetting("Integration.CouncilContribution.InvoiceCustomerNumber", ""); }
            set { Cashier.SetSetting("Integration.CouncilContribution.InvoiceCustomerNumber", value); }
        }

        /// <summary>The article the contribution is invoiced as.</summary>
        public static string ArticleNumber
        {
            get { return Cashier.GetSetting("Integration.CouncilContribution.ArticleNumber", ""); }
            set { Cashier.SetSetting("Integration.CouncilContribution.ArticleNumber", value); }
        }
    }
}
