using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice
{
    public class Manager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Checks if the specified payment should trigger a third party invoice
        /// </summary>
        /// <param name="paymentType"></param>
        /// <returns></returns>
        public static bool IsThirdPartyInvoicePayment(ReceiptPaymentEnum paymentType)
        {
            // False whenever no payment type is mapped, because a null MappedTo never equals a
            // concrete payment type.
            return Settings.ThirdPartyInvoiceEnabled && paymentType == Settings.MappedTo;
        }


        /// <summary>
        /// Show the Invoice Draft dialog and returns a ThirdPartyInvoiceEntry if the dialog was
        /// completed, else null
        /// </summary>
        /// <param name="draft">ThirdPartyInvoiceEntry with a list of ThirdPartyInvoiceArticleEntry's to show</param>
        /// <param name="maxAmount">The maximum amount that the user may have/set on the invoice</param>
        /// <returns></returns>
        public static ThirdPartyInvoiceEntry GetInvoice(ThirdPartyInvoiceEntry draft, decimal maxAmount)
        {
            // The dialog is disposed on every path; cancelling or closing it returns null instead
            // of a draft.
            using (InvoiceDraftDialog d = new InvoiceDraftDialog(draft, maxAmount))
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    return d.InvoiceDraft;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the alias name of the thirdparty payment paymenttype
        /// </summary>
        public static string PaymentNameAlias
        {
            get { return Settings.PaymentNameAlias; }
        }
        /// <summary>
        /// Synchronize the invoices from the specified list to the headquarters (or otherways)
        /// </summary>
        /// <param name="invoices"></param>
        public static void SyncToHub(ICollection<ThirdPartyInvoiceEntry> invoices)
        {
            // Each draft is handled on its own, so a draft that maps to null is skipped without
            // stopping the others.
            foreach (var draft in invoices)
            {
                // The type is overwritten before the switch, so only the invoice branch runs and
                // any value already on the draft is ignored.
                draft.SendToHubAs = ThirdPartyInvoiceType.Invoice; // Sets some defaults for which _method_ that will be used
                switch (draft.SendToHubAs)
                {
                    case ThirdPartyInvoiceType.Invoice:
                        // A null result means a blank customer id or an unknown customer; such a
                        // draft is dropped with nothing queued.
                        var invoice = Mapper.ToAppsInvoice(draft);
                        if (invoice != null)
                        {
                            SenderManager.SendInvoice(invoice);
                        }
                        break;
                    case ThirdPartyInvoiceType.Order:
                        var order = Mapper.ToAppsOrder(draft);
                        if (order != null)
                        {
                            // The order thread waits until the internet check has completed and
                            // then makes a single call, with nothing queued and no retry.
                            new Thread(() =>
                            {
                                while (!Cashier.InternetChecked)
                                {
                                    Thread.Sleep(1000);
                                }
                                Cashier.CreateOrderInCentral(order);
                            }).Start();
                        }
                        break;
                }
            }
        }
    }
}
