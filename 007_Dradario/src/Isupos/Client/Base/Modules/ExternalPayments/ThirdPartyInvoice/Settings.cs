/*
 * Exposes the third-party invoice configuration as static properties, each reading and writing one
 * cashier setting under the Integration.3rdPartyInvoice prefix, with a default when the setting is
 * unset.
 */
using log4net;
using System.Reflection;

using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice
{
    public class Settings
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static bool ThirdPartyInvoiceEnabled {
            // Off by default, so Manager.IsThirdPartyInvoicePayment returns false for every
            // payment until the feature is enabled.
            get { return Cashier.GetSetting<bool>("Integration.3rdPartyInvoice.Enabled", false); }
            set { Cashier.SetSetting("Integration.3rdPartyInvoice.Enabled", value); }
        }

        public static ReceiptPaymentEnum? MappedTo {
            // Null by default; while unset, no payment type equals it, so no payment triggers an
            // invoice.
            get { return Cashier.GetSetting<ReceiptPaymentEnum?>("Integration.3rdPartyInvoice.Payment", null); }
            set { Cashier.SetSetting("Integration.3rdPartyInvoice.Payment", value); }
        }

        public static string DefaultCustomerNumber {
            get { return Cashier.GetSetting<string>("Integration.3rdPartyInvoice.InvoiceCustomerNumber", null); }
            set { Cashier.SetSetting("Integration.3rdPartyInvoice.InvoiceCustomerNumber", value); }
        }

        public static string PaymentNameAlias
        {
            // Null when unset; Manager.PaymentNameAlias passes it through unchanged.
            get { return Cashier.GetSetting<string>("Integration.3rdPartyInvoice.PaymentNameAlias", null); }
            set { Cashier.SetSetting("Integration.3rdPartyInvoice.PaymentNameAlias", value); }
        }
    }
}
