using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using Dradario.Isupos.Client.ReceiptPrinting;
using log4net;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models;

namespace Dradario.Isupos.Client.Base.Modules.CardPayments.PAX
{
    /// <summary>
    /// Card payments on the PAX terminal through the PAX connector. Transaction blocks the till
    /// (keeping it responsive) until the terminal has ended the sale, or for a negative amount the
    /// refund; an approved one puts the terminal's card data on the current receipt, one refused for
    /// the till's token (not paired) or declined is told to the cashier.
    /// </summary>
    public class Terminal
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool Transaction(decimal amount, decimal tip, decimal cashBack)
        {
            if (!Settings.Enabled)
                return false;

            var connector = new PaxConnector(Settings.GetPaxSettings());
            var ended = new ManualResetEvent(false);
            bool approved = false, refused = false;
            TransactionResponse result = null;
            connector.UpdateDisplayStatus = (code, text) => log.DebugFormat("[PAX] {0}: {1}", code, text);
            connector.AuthError = () => refused = true;
            connector.TransactionEnded = (ok, response) =>
            {
                approved = ok;
                result = response;
                ended.Set();
            };

            Action cancel = null;
            Cashier.Lock(0);
            try
            {
                if (amount < 0)
                    connector.Refund(amount, tip, ref cancel);
                else
                    connector.Sale(amount, cashBack, tip, ref cancel);

                while (!ended.WaitOne(100))
                    Cashier.EaseThePain();
            }
            finally
            {
                Cashier.Unlock(0);
            }

            if (approved)
                Cashier.GetCurrentReceipt().CardReciptContent = Slip(result);
            else
                MessageBox.Show(Manager.Tr(refused ? "PAX-terminalen nekade kassan. Parkoppla den under Inställningar, Integrationer." : "Kortbetalning genomfördes ej"));
            return approved;
        }

        private static List<CardZReportEntry> Slip(TransactionResponse r)
        {
            var slip = new List<CardZReportEntry>();
            if (r == null)
                return slip;
            void Add(string field, string data)
            {
                if (!string.IsNullOrEmpty(data))
                    slip.Add(new CardZReportEntry { Field = field, Data = data });
            }
            Add("Kort", r.CardScheme);
            Add("Kortnr", r.CardPan);
            Add("AID", r.EmvAid);
            Add("Terminal", r.TerminalId);
            Add("Auth", r.AuthorisationCode);
            Add("Ref", r.RetrievalReferenceNumber);
            Add("Belopp", r.AmountTrans.HasValue ? (r.AmountTrans.Value / 100m).ToString("0.00") : null);
            return slip;
        }
    }
}
