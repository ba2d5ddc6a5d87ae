/*
 * Runs an automatic end-of-day close behind a status dialog. Run builds the dialog, wires its
 * StartEOD and CancelEOD callbacks, binds the dialog to this worker and shows it. StartEOD starts
 * a background thread that produces a Z report for the main legal entity and queues a
 * card-terminal Z report on the dialog's UI thread. The thread then produces one report per
 * sub-legal entity and finally closes the dialog.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using log4net;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.AutomaticEOD
{
    public class AutoEODWorker
    {

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// The background EOD thread calls this with one status line per legal entity.
        /// </summary>
        public Action<string> UpdateDialogText;
        public void Run()
        {
            var dialog = new AutoEODStatusDialog();
            dialog.StartEOD = () =>
            {
                // The EOD work runs off the UI thread so the dialog can still update. IsBackground
                // lets the process exit without waiting for this thread.
                var t = new Thread(() =>
                {
                    dialog.HideCancel();
                    var taxnr = LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr"));
                    log.Debug(taxnr);
                    UpdateDialogText("Genomför dagsavslut för " + taxnr);
                    Cashier.GenerateNewZReportForLegal("",AutomaticEodSettings.Print);
                    // BeginInvoke queues the card-terminal report on the dialog's UI thread and
                    // returns at once, so the sub-legal loop below runs without waiting for it.
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {

                        Cashier.AutomaticCreditCardZReport(AutomaticEodSettings.Print);
                        // Polls every 100 ms while the terminal's automatic Z report is in
                        // progress, and calls DoEvents so the UI thread keeps pumping messages
                        // meanwhile.
                        while (Cashier.CTerm.AutomatZReport)
                        {
                            Thread.Sleep(100);
                            Application.DoEvents();
                        }
                    }));

                    foreach (var item in SubLegal.Manager.GetList(false))
                    {
                        UpdateDialogText("Genomför dagsavslut för " + item.CompanyOrgNr);
                        log.Debug(item.CompanyOrgNr);
                        Cashier.GenerateNewZReportForLegal(item.CompanyOrgNr, AutomaticEodSettings.Print);
                    }
                    dialog.UnbindAndClose(this);
                });
                t.IsBackground = true;
                t.Start();
            };
            dialog.CancelEOD = () =>
            {
                dialog.UnbindAndClose(this);
            };


            dialog.Bind(this);
            // With no logged-in user, the start timeout is 5 seconds and Cancel is hidden;
            // otherwise the timeout is 20 seconds and Cancel stays available.
            if (Cashier.DS.CurrentUser == null)
            {
                dialog.StartTimeOutSec = 5;
                dialog.HideCancel();
            }
            else
            {
                dialog.StartTimeOutSec = 20;
            }

            Cashier.UI.ShowDialogWithResult(dialog);

        }
        
    }
}
