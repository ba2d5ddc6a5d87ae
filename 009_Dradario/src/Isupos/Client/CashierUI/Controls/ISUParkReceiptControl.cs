/*
 * Shows parked receipts in a grid and lets the cashier park the current receipt, resume or print a
 * parked one, split the current receipt, or print it as a voucher. Each list, park, resume and
 * parked-print path branches on the CentralServiceActive and CentralParkedReceiptWarehousing
 * settings: with both on, receipts go through Cashier.CentralWcf, otherwise through the local
 * ReceiptDatastore. In central mode timer1 starts checkForUpdatesWorker, which compares the
 * central last-update time with lastUpdate; its completion calls UpdateReceiptList, which starts
 * centralBackgroundWorker to fill parkedEntries off the UI thread, and that worker's completion
 * sorts and binds the list. The ParkReceipt and ResumeReceipt events tell the host that the
 * current receipt was swapped out or in.
 */
using Translation = Dradario.Bribera.Translation;
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Lagerkoll.CentralServiceLibrary;
using Dradario.Isupos.Client.Base.Data.User;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.CashierUI.Dialogs;
using Dradario.Bribera.Translation;
using log4net;

#endregion

using ReceiptEntry = Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry;
namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public class ISUParkReceiptControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Parameterless callbacks; subscribers read the new state from Cashier.DS.CurrentReceipt
        /// themselves.
        /// </summary>
        public delegate void ParkReceiptHandler();
        public delegate void ResumeReceiptHandler();

        public event ParkReceiptHandler ParkReceipt;
        public event ResumeReceiptHandler ResumeReceipt;

        /// <summary>
        /// Newest central change time seen so far, shared by both background workers; starting at
        /// construction time means only changes after the control was created count as news.
        /// </summary>
        DateTime lastUpdate = DateTime.Now;

        /// <summary>
        /// Backing list for the grid; replaced with a fresh list before each load, filled by
        /// centralBackgroundWorker in central mode and directly in local mode.
        /// </summary>
        private List<ReceiptEntry> parkedEntries;

        public ISUParkReceiptControl()
        {
            InitializeComponent();

            //Disable AutoGenerateColumns because we have custom columns
            parkedReceiptGrid.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Reloads the parked list; in central mode the grid is only rebound later, when
        /// centralBackgroundWorker completes.
        /// </summary>
        public void UpdateReceiptList()
        {
            if ((bool)Cashier.GetSetting("CentralServiceActive") &&
                (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing"))
            {
                // Only do it if we are not already working!
                if (!centralBackgroundWorker.IsBusy)
                {
                    // Clearing here means a pending forced refresh is consumed by this load; if
                    // the worker is busy the flag stays set so the next timer tick reloads again.
                    forceUpdate = false;
                    //Set list to empty
                    parkedEntries = new List<ReceiptEntry>();
                    loadingLabel.Visible = true;
                    // Runs centralBackgroundWorker_DoWork, which appends to the empty list created
                    // just above.
                    centralBackgroundWorker.RunWorkerAsync();
                }
            }
            else
            {
                // Unbinding first keeps the grid from showing the old array while the list is
                // replaced.
                parkedReceiptGrid.DataSource = null;
                parkedEntries = new List<ReceiptEntry>();
                // Reads paused receipts from 365 days before today up to the start of tomorrow, so
                // receipts paused earlier today are included.
                parkedEntries = Cashier.DS.ReceiptDatastore.GetPausedReceiptEntryList(DateTime.Today.AddDays(-365), DateTime.Today.AddDays(1), Cashier.CurrentLegal);
                SortParkedReceipt();
            }
        }

        /// <summary>
        /// Binds a sorted snapshot of parkedEntries to the grid; ToArray means later changes to the
        /// list do not show until this runs again.
        /// </summary>
        private void SortParkedReceipt()
        {
            parkedReceiptGrid.DataSource = null;

            //Sort
            switch ((int) Cashier.GetSetting("ParkedReceiptSortOrder"))
            {
                // Setting 0 puts the most recently paused receipt at the top.
                case 0:
                    parkedReceiptGrid.DataSource = parkedEntries.OrderByDescending(x => x.PausedTime).ToArray();
                    break;
                case 1:
                    // Setting 1 orders alphabetically by the pause note, ascending.
                    parkedReceiptGrid.DataSource = parkedEntries.OrderBy(x => x.PauseNote).ToArray();
                    break;
                // Any other value falls back to newest first, as for 0.
                default:
                    parkedReceiptGrid.DataSource = parkedEntries.OrderByDescending(x => x.PausedTime).ToArray();
                    break;
            }
            // Leaves no row preselected, so printParkedReceiptAsNote does nothing until the
            // cashier picks a row.
            parkedReceiptGrid.ClearSelection();
        }

        /// <summary>
        /// Starts or stops the polling timer, which ticks every 5000 ms as set in
        /// InitializeComponent.
        /// </summary>
        public void EnableAutomaticParkedReceiptUpdate(bool status)
        {
            if (status)
            {
                timer1.Start();
            }
            else
            {
                timer1.Stop();
            }
        }

        /// <summary>
        /// Parks the current receipt under its existing pause note, without asking for a new one.
        /// </summary>
        private void btnParkCurrent_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty receipt is neither parked nor printed.
                if (Cashier.DS.CurrentReceipt.ArticleCount > 0)
                {
                    if (!ValidateTableMarker())
                    {
                        return;
                    }
                    string note = Cashier.DS.CurrentReceipt.PauseNote;
                    // Vouchers are printed before parking, so they still come out even if the
                    // central store then rejects the receipt.
                    if ((int)Cashier.GetSetting("PrintVoucher") != (int)PrintVoucherEnum.Never)
                    {
                        Cashier.PrintVouchers(Cashier.DS.CurrentReceipt, note, true);
                    }
                    // If central parking fails, ParkTheReceipt throws, so the CashGuard regret,
                    // the ParkReceipt event and the list refresh below are skipped and the error
                    // is only logged.
                    ParkTheReceipt(note);

                    // Regret parkering för CashGuarden!
                    if (Cashier.CashGuard != null && Cashier.CashGuard.InsertedAmount != 0)
                        Cashier.CashGuard.Regret(true);

                    // Notify parent that receipt is now parked!
                    if (ParkReceipt != null)
                        ParkReceipt();

                    // In central mode ParkTheReceipt has just set forceUpdate; this call clears it
                    // unless a load is already running.
                    UpdateReceiptList();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while parking receipt.", ex);
            }
        }

        /// <summary>
        /// Resumes the parked receipt on the clicked row, but only when column 1 (the "Aktivera"
        /// button column) was hit and the current receipt has no articles.
        /// </summary>
        private void parkedReceiptGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {      
            // If user clicks activate button!
            if (e.ColumnIndex == 1)
            {
                try
                {
                    // Create a temporary receipt that contains the current operations
                    // if user has articles in the current receipt, otherwise we can stop here!
                    if (Cashier.DS.CurrentReceipt.ArticleCount == 0)
                    {
                        // Column 0 is the hidden column bound to DatastoreId; in central mode the
                        // loader set DatastoreId to the central entry id, so the same value works
                        // for both stores.
                        int receiptEntryId = (int) parkedReceiptGrid[0, e.RowIndex].Value;

                        //Check if central is used or local datastore
                        if ((bool)Cashier.GetSetting("CentralServiceActive") &&
                            (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing"))
                        {
                            try
                            {
                                //Get the parked receipt from the central
                                var result = Cashier.CentralWcf.GetWarehouseDataEntry(receiptEntryId);
                                // The stored entry keeps the receipt and its article list side by
                                // side, so they are joined back together below.
                                var receipt = (ParkedReceiptWarehouseEntry) result;

                                receipt.Receipt.CentalEntryId = receiptEntryId;
                                receipt.Receipt.DatastoreId = 0; //Local datastore will mess things up!

                                //It is not really paused, just in central
                                receipt.Receipt.Status = ReceiptEntryStatus.Working;
                                receipt.Receipt.Articles = receipt.Articles;
                                // Each article gets its back reference to the resumed receipt.
                                receipt.Receipt.Articles.ForEach(x => x.ReceiptEntry = receipt.Receipt);
                                // Amount-change subscriptions are rebuilt on the fetched receipt
                                // before it becomes current.
                                receipt.Receipt.ReconnectAmmountChangedEventSubscribers();
                                // The receipt asks for the user through CurrentUser, so it always
                                // gets whoever is logged in when it asks.
                                receipt.Receipt.GetCurrentUserEntry += CurrentUser;
                                Cashier.DS.CurrentReceipt = receipt.Receipt;
                                // If the fetch or cast fails, the error is logged and the existing
                                // current receipt stays, but the alias, payment and event steps
                                // below still run on it.
                                Cashier.WriteReceiptResumedInJournal();
                            }
                            catch (Exception ex)
                            {
                                log.Error("Error while selecting receipt.", ex);
                            }
                        }
                        else
                        {
                            Cashier.DS.CurrentReceipt = Cashier.DS.ReceiptDatastore.ActivateReceiptEntry(receiptEntryId);
                            Cashier.WriteReceiptResumedInJournal();
                        }
                        // Payment labels come from the current settings, not from the parked copy,
                        // whichever store the receipt came from.
                        Cashier.DS.CurrentReceipt.PaymentCheckAlias = Cashier.GetSettingString("AccountPaymentCheckAlias");
                        Cashier.DS.CurrentReceipt.PaymentOwn0Alias = Cashier.GetSettingString("AccountPaymentOwn0_Label");
                        Cashier.DS.CurrentReceipt.PaymentOwn1Alias = Cashier.GetSettingString("AccountPaymentOwn1_Label");
                        Cashier.DS.CurrentReceipt.PaymentOwn2Alias = Cashier.GetSettingString("AccountPaymentOwn2_Label");
                        Cashier.DS.CurrentReceipt.PaymentOwn3Alias = Cashier.GetSettingString("AccountPaymentOwn3_Label");

                        // Remove any payments started before the parked receipt was resumed
                        Cashier.DS.CurrentReceipt.Payments = new List<ReceiptPayment>();

                        // Notify parent that receipt is resumed
                        if (ResumeReceipt != null)
                            ResumeReceipt();

                        // Reloads the list; in central mode the loader skips the receipt whose
                        // CentralArticleGuid matches the one now current.
                        UpdateReceiptList();
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error while selecting receipt.", ex);
                }
            }
        }

        /// <summary>
        /// Handler for "park" button click
        /// </summary>
        private void btnParkCurrentWithNote_Click(object sender, EventArgs e)
        {
            // Same flow as btnParkCurrent_Click, but the cashier edits the pause note in a
            // keyboard dialog first.
            try
            {
                if (Cashier.DS.CurrentReceipt.ArticleCount > 0)
                {
                    if (!ValidateTableMarker())
                    {
                        return;
                    }
                    // Prefills the dialog with any note the receipt already has.
                    string note = Cashier.DS.CurrentReceipt.PauseNote;

                    using (TextKeyboardDialog pNoteDialog = new TextKeyboardDialog())
                    {
                        pNoteDialog.MessageText = Translation.Manager.Tr("Ange parkeringsnotering") + Environment.NewLine + Environment.NewLine + //TRANSLATORSCOMMENT: Correct text 
                                                  Translation.Manager.Tr("OBSERVERA!") + Environment.NewLine +                                   //TRANSLATORSCOMMENT: Correct text  
                                                  Translation.Manager.Tr("Den första raden kommer att skrivas ut om man skriver ut en nota."); //TRANSLATORSCOMMENT: Correct text 
                        // The dialog's FilterText works as the text field, both in and out.
                        pNoteDialog.FilterText = note;

                        DialogResult result = pNoteDialog.ShowDialog(this);

                        // On cancel nothing is printed or parked, but the list is still refreshed
                        // below.
                        if (result == DialogResult.OK)
                        {
                            // The note from the dialog replaces the old note for both the vouchers
                            // and the parked receipt.
                            note = pNoteDialog.FilterText;
                            if ((int)Cashier.GetSetting("PrintVoucher") != (int)PrintVoucherEnum.Never)
                            {
                                Cashier.PrintVouchers(Cashier.DS.CurrentReceipt, note, true);
                            }
                            ParkTheReceipt(note);

                            // Regret parkering för CashGuarden!
                            if (Cashier.CashGuard != null && Cashier.CashGuard.InsertedAmount != 0)
                                Cashier.CashGuard.Regret(true);

                            // Notify parent that receipt is now parked!
                            if (ParkReceipt != null)
                                ParkReceipt();
                        }
                    }

                    // Runs on both OK and cancel, but not if parking threw.
                    UpdateReceiptList();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while parking receipt.", ex);
            }
        }

        /// <summary>
        /// Stores the current receipt as parked with the given note, centrally or locally, and
        /// writes a paused entry in the journal; it does not clear the current receipt, which is
        /// left to the ParkReceipt subscribers.
        /// </summary>
        private void ParkTheReceipt(string note)
        {
            //Check if global setting for central store parked receipt is true!
            if ((bool)Cashier.GetSetting("CentralServiceActive") && (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing"))
            {
                // Note and Hold status are set before the entry is built, so they travel with the
                // stored receipt.
                Cashier.DS.CurrentReceipt.PauseNote = note;
                Cashier.DS.CurrentReceipt.Status = ReceiptEntryStatus.Hold;
                // Articles are stored next to the receipt; the resume paths join them back to
                // Receipt.Articles.
                var pw = new ParkedReceiptWarehouseEntry
                             {
                                 Receipt = Cashier.DS.CurrentReceipt,
                                 Articles = Cashier.DS.CurrentReceipt.Articles
                             };

                //Update Central!
                Result result = Cashier.CentralWcf.StoreWarehouseDataEntry(
                    Cashier.DS.CurrentReceipt.CentalEntryId, WarehouseEntryType.ParkedReceipt, pw,
                    note, Cashier.DS.CurrentUser.Firstname + " " + Cashier.DS.CurrentUser.Lastname + "(" + Cashier.DS.CurrentUser.Username + ")");
                // Did the update fail?
                if (result.Status != ResultStatusEnum.Ok)
                {
                    // Inform user about the failure
                    MessageBox.Show(Translation.Manager.Tr("Det gick inte att parkera kvittot i Central.") + "\n\n" +
                                              Translation.Manager.Tr("Felmeddelande") + ": " + result.Message,
                                              Translation.Manager.Tr("Uppdateringsfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Throwing stops the caller before it notifies the host or regrets CashGuard;
                    // the caller logs it, while the cashier has already seen the message box.
                    throw(new Exception("Unable to update Central"));
                }

                // The journal entry is written only after the central store accepted the receipt.
                Cashier.WriteReceiptPausedInJournal();
                // Makes the next completed update check reload the list even if the central time
                // did not move past lastUpdate.
                forceUpdate = true;
            }
            else
            {
                Cashier.DS.ReceiptDatastore.PauseReceiptEntry(Cashier.DS.CurrentReceipt, note, Cashier.CurrentLegal);
                Cashier.WriteReceiptPausedInJournal();
            }
        }

        /// <summary>
        /// Opens the split dialog and, depending on its outcome, tells the host that the receipt
        /// was parked or resumed.
        /// </summary>
        private void btnSplitReceipt_Click(object sender, EventArgs e)
        {
            if (Cashier.DS.CurrentReceipt.ArticleCount > 0)
            {
                if (!ValidateTableMarker())
                {
                    return;
                }
                // Created without using, so it is disposed by hand at the end of this method.
                SplitReceiptDialog srd = new SplitReceiptDialog();
                srd.ShowDialog(this);

                // True means the dialog left a new receipt behind, which is reported like a park;
                // otherwise it is reported like a resume.
                bool newReceipt = srd.NewReceipt;
                if (newReceipt)
                {
                    // The CashGuard regret only runs when a ParkReceipt handler is attached.
                    if (ParkReceipt != null)
                    {
                        ParkReceipt(); // Notify parent!
                        // Regret parkering för CashGuarden!
                        if (Cashier.CashGuard != null && Cashier.CashGuard.InsertedAmount != 0)
                            Cashier.CashGuard.Regret(true);
                    }
                }
                else
                {
                    // Likewise the regret here depends on a ResumeReceipt subscriber.
                    if (ResumeReceipt != null)
                    {
                        ResumeReceipt(); // Notify parent!
                        // Regret parkering för CashGuarden!
                        if (Cashier.CashGuard != null && Cashier.CashGuard.InsertedAmount != 0)
                            Cashier.CashGuard.Regret(true);
                    }
                }

                UpdateReceiptList();
                srd.Dispose();
            }
        }

        /// <summary>
        /// Runs on a worker thread; it fills parkedEntries and leaves binding to the completed
        /// handler on the UI thread.
        /// </summary>
        private void centralBackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // If the status is not Ok, nothing is added and the grid ends up empty.
            GetWarehouseDataEntryListResult result = Cashier.CentralWcf.GetWarehouseDataEntryList(WarehouseEntryType.ParkedReceipt);

            if (result.Status == ResultStatusEnum.Ok)
            {
                foreach (WarehouseDataEntryInfo info in result.WarehouseDataEntryInfoList)
                {
                    try
                    {
                        // Raises lastUpdate to the newest change time in the list, so the next
                        // check only reports later changes.
                        if (info.LastChangedTime > lastUpdate)
                        {
                            lastUpdate = info.LastChangedTime;
                        }
                        //Get the parked receipt
                        ParkedReceiptWarehouseEntry parkedReceipt = (ParkedReceiptWarehouseEntry)Cashier.CentralWcf.GetWarehouseDataEntry(info.EntryId);

                        //Set central id
                        parkedReceipt.Receipt.CentalEntryId = info.EntryId;
                        parkedReceipt.Receipt.CentalEntryId = info.EntryId;
                        // The grid's hidden column and the resume button read DatastoreId, so it
                        // must carry the central entry id here.
                        parkedReceipt.Receipt.DatastoreId = info.EntryId; // Make sure the receipt is coupled to the central DB

                        //Add the receipt articles to the receipt
                        parkedReceipt.Receipt.Articles = parkedReceipt.Articles;
                        
                        //But don't show the receipt currently on display!
                        if (parkedReceipt.Receipt.CentralArticleGuid != Cashier.DS.CurrentReceipt.CentralArticleGuid)
                        {
                            // The receipt now current is compared by CentralArticleGuid and left
                            // out so it is not listed twice.
                            parkedEntries.Add(parkedReceipt.Receipt);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are caught per entry, so one unreadable entry only drops that row
                        // and the rest still load.
                        Console.WriteLine(ex.Message + " | " + ex.StackTrace);
                    }

                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after the load, so binding the grid here is allowed.
        /// </summary>
        private void centralBackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            SortParkedReceipt();
            loadingLabel.Visible = false;
        }

        /// <summary>
        /// Hooked to GetCurrentUserEntry of receipts resumed or printed from central.
        /// </summary>
        public UserEntry CurrentUser()
        {
            return Cashier.DS.CurrentUser;
        }

        /// <summary>
        /// Polls only in central mode and only when neither worker is busy, so checks and loads
        /// never overlap.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if((bool)Cashier.GetSetting("CentralServiceActive") &&
                (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing") &&
                !checkForUpdatesWorker.IsBusy && !centralBackgroundWorker.IsBusy)
            {
                checkForUpdatesWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Set on the check worker's thread and read by its completed handler; cleared at the start
        /// of every check.
        /// </summary>
        private bool needUpdate;
        /// <summary>
        /// Set after a central park and cleared when a central load starts; volatile because the
        /// timer path and the UI click paths both touch it.
        /// </summary>
        volatile bool forceUpdate = false;
        /// <summary>
        /// Compares the central last-update time with lastUpdate; for example lastUpdate 10:00 and
        /// central 10:02 sets needUpdate, and a later 10:02 reading does not.
        /// </summary>
        private void checkForUpdatesWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            log.Debug("Verifying if list of parked receipts needs to be updated or not.");
            needUpdate = false;
            var updated = Cashier.CentralWcf.GetParkedReceiptLastUpdateTime;
            if (updated > lastUpdate)
            {
                needUpdate = true;
            }
            // Takes the central value whether or not it is newer, so the next comparison is always
            // against the last reading.
            lastUpdate = updated;
        }

        private void checkForUpdatesWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A forced refresh reloads even when the central time did not change.
            if (needUpdate || forceUpdate)
            {
                log.Debug("Need to update list of parked receipts.");
                UpdateReceiptList();
            }
        }

        ///<summary>
        /// Skriv ut pågående kvitto som nota
        ///</summary>
        private void printVoucher_Click(object sender, EventArgs e)
        {
            // Don't print empty receipts!
            if (Cashier.GetCurrentReceipt().ArticleCount <= 0)
                return;

            // When table markers are required, the cashier must give one before printing.
            if (!ValidateTableMarker())
            {
                return;
            }

            try
            {
                // Prints the open receipt without parking or changing it.
                Cashier.PrintOngoingReceipt(Cashier.GetCurrentReceipt());
            }
            catch (Exception ex)
            {
                // Print errors are shown to the cashier rather than logged.
                MessageBox.Show(ex.Message, Translation.Manager.Tr("Utskriftsfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prints the selected parked receipt as an open receipt without resuming it; it does
        /// nothing when no row is selected or the current receipt has articles.
        /// </summary>
        private void printParkedReceiptAsNote_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most the first selected row matters.
            if (parkedReceiptGrid.SelectedRows.Count <= 0)
                return;

            // Retrieve index of the selected row!
            int index = parkedReceiptGrid.SelectedRows[0].Index;
            try
            {
                // Only print when there are no articles in the current receipt
                if (Cashier.DS.CurrentReceipt.ArticleCount == 0)
                {
                    // Get the datastore id of the selected receipt
                    int receiptEntryId = (int) parkedReceiptGrid[0, index].Value;

                    // The central copy is rebuilt like a resumed receipt but only printed, never
                    // made current.
                    if ((bool)Cashier.GetSetting("CentralServiceActive") && (bool)Cashier.GetSetting("CentralParkedReceiptWarehousing"))
                    {
                        try
                        {
                            var result = Cashier.CentralWcf.GetWarehouseDataEntry(receiptEntryId);
                            var receipt = (ParkedReceiptWarehouseEntry)result;

                            receipt.Receipt.CentalEntryId = receiptEntryId;
                            receipt.Receipt.DatastoreId = 0; //Local datastore will mess things up!
                            receipt.Receipt.Status = ReceiptEntryStatus.Working;
                            receipt.Receipt.Articles = receipt.Articles;
                            receipt.Receipt.ReconnectAmmountChangedEventSubscribers();
                            receipt.Receipt.GetCurrentUserEntry += CurrentUser;
                            Cashier.PrintOngoingReceipt(receipt.Receipt);
                        }
                        catch (Exception ex)
                        {
                            // Central fetch or print errors only go to the console; the cashier
                            // gets no message in this branch.
                            Console.WriteLine(ex.Message + " " + ex.StackTrace);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Get the parked receipt that user select
                            var receipt = Cashier.DS.ReceiptDatastore.GetPausedReceiptEntry(receiptEntryId);

                            // Make sure that the parked receipt can be printed as an open receipt
                            Cashier.PrintOngoingReceipt(receipt);                            

                            receipt = null;
                        }
                        catch (Exception ex)
                        {
                            // In local mode print errors are shown; any other error in this
                            // handler is dropped by the outer catch.
                            MessageBox.Show(ex.Message, Translation.Manager.Tr("Utskriftsfel"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true when table markers are not required or the receipt already has one;
        /// otherwise asks for one, and returns true only if a non-blank marker is then set.
        /// </summary>
        private bool ValidateTableMarker()
        {
            bool valid = false;
            // Defaults to false, so a missing setting does not require a marker.
            bool pickingInUse = (bool)Cashier.GetSetting("TableMarkerRequired", false);
            if (!pickingInUse)
            {
                valid = true;
            }
            else if (String.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.TableMarker))
            {
                // Get the table number for the current order!
                using (TableMarkerDialog dialog = new TableMarkerDialog())
                {
                    // Always blank here, since this branch is only reached when the marker is
                    // empty or whitespace.
                    dialog.TableMarker = Cashier.DS.CurrentReceipt.TableMarker;
                    DialogResult result = dialog.ShowDialog(this);

                    // Did the user click on the OK button? Then save table number!
                    if (result == DialogResult.OK)
                    {
                        Cashier.DS.CurrentReceipt.TableMarker = dialog.TableMarker;
                    }
                }
                // Cancel or a blank entry leaves the marker blank, so the caller stops.
                if (!String.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.TableMarker))
                {
                    // Press on! We have a table number!
                    valid = true;
                }
            }
            else
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Also disposes timer1, which is created with the components container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Column order matters: index 0 is the hidden DatastoreId column read by the handlers, and
        /// index 1 is the button column that CellClick checks for.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle noteCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle sumCellStyle = new DataGridViewCellStyle();
            this.btnParkCurrent = new Button();
            this.parkedReceiptGrid = new DataGridView();
            this.btnParkCurrentWithNote = new Button();
            this.btnSplitReceipt = new Button();
            this.centralBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.loadingLabel = new Label();
            this.timer1 = new Timer(this.components);
            this.checkForUpdatesWorker = new System.ComponentModel.BackgroundWorker();
            this.printVoucher = new Button();
            this.printParkedReceiptAsNote = new Button();
            this.datastoreIdColumn = new DataGridViewTextBoxColumn();
            this.resumeReceiptColumn = new DataGridViewButtonColumn();
            this.parkedDateColumn = new DataGridViewTextBoxColumn();
            this.parkedNote = new DataGridViewTextBoxColumn();
            this.sumColumn = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.parkedReceiptGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // btnParkCurrent
            // 
            this.btnParkCurrent.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnParkCurrent.Location = new Point(485, 70);
            this.btnParkCurrent.Name = "btnParkCurrent";
            this.btnParkCurrent.Size = new Size(136, 52);
            this.btnParkCurrent.TabIndex = 0;
            this.btnParkCurrent.Text = "Parkera pågående kvitto";
            this.btnParkCurrent.UseVisualStyleBackColor = true;
            this.btnParkCurrent.Click += new EventHandler(this.btnParkCurrent_Click);
            // 
            // parkedReceiptGrid
            // 
            this.parkedReceiptGrid.AllowUserToAddRows = false;
            this.parkedReceiptGrid.AllowUserToDeleteRows = false;
            this.parkedReceiptGrid.AllowUserToResizeColumns = false;
            this.parkedReceiptGrid.AllowUserToResizeRows = false;
            this.parkedReceiptGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.parkedReceiptGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.parkedReceiptGrid.Columns.AddRange(new DataGridViewColumn[] {
                this.datastoreIdColumn,
                this.resumeReceiptColumn,
                this.parkedDateColumn,
                this.parkedNote,
                this.sumColumn});
            this.parkedReceiptGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.parkedReceiptGrid.Location = new Point(3, 3);
            this.parkedReceiptGrid.MultiSelect = false;
            this.parkedReceiptGrid.Name = "parkedReceiptGrid";
            this.parkedReceiptGrid.ReadOnly = true;
            this.parkedReceiptGrid.RowHeadersVisible = false;
            this.parkedReceiptGrid.RowTemplate.Height = 50;
            this.parkedReceiptGrid.RowTemplate.ReadOnly = true;
            this.parkedReceiptGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.parkedReceiptGrid.Size = new Size(476, 391);
            this.parkedReceiptGrid.TabIndex = 1;
            this.parkedReceiptGrid.CellClick += new DataGridViewCellEventHandler(this.parkedReceiptGrid_CellClick);
            // 
            // btnParkCurrentWithNote
            // 
            this.btnParkCurrentWithNote.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnParkCurrentWithNote.Location = new Point(485, 3);
            this.btnParkCurrentWithNote.Name = "btnParkCurrentWithNote";
            this.btnParkCurrentWithNote.Size = new Size(136, 52);
            this.btnParkCurrentWithNote.TabIndex = 2;
            this.btnParkCurrentWithNote.Text = "Parkera pågående kvitto och ange notering";
            this.btnParkCurrentWithNote.UseVisualStyleBackColor = true;
            this.btnParkCurrentWithNote.Click += new EventHandler(this.btnParkCurrentWithNote_Click);
            // 
            // btnSplitReceipt
            // 
            this.btnSplitReceipt.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSplitReceipt.Location = new Point(485, 140);
            this.btnSplitReceipt.Name = "btnSplitReceipt";
            this.btnSplitReceipt.Size = new Size(136, 52);
            this.btnSplitReceipt.TabIndex = 3;
            this.btnSplitReceipt.Text = "Dela pågående kvitto";
            this.btnSplitReceipt.UseVisualStyleBackColor = true;
            this.btnSplitReceipt.Click += new EventHandler(this.btnSplitReceipt_Click);
            // 
            // centralBackgroundWorker
            // 
            this.centralBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.centralBackgroundWorker_DoWork);
            this.centralBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.centralBackgroundWorker_RunWorkerCompleted);
            // 
            // loadingLabel
            // 
            this.loadingLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.loadingLabel.AutoSize = true;
            this.loadingLabel.Location = new Point(499, 365);
            this.loadingLabel.Name = "loadingLabel";
            this.loadingLabel.Size = new Size(109, 13);
            this.loadingLabel.TabIndex = 4;
            this.loadingLabel.Text = "Uppdaterar tabellen...";
            this.loadingLabel.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 5000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // checkForUpdatesWorker
            // 
            this.checkForUpdatesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.checkForUpdatesWorker_DoWork);
            this.checkForUpdatesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.checkForUpdatesWorker_RunWorkerCompleted);
            // 
            // printVoucher
            // 
            this.printVoucher.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.printVoucher.Location = new Point(485, 212);
            this.printVoucher.Name = "printVoucher";
            this.printVoucher.Size = new Size(136, 52);
            this.printVoucher.TabIndex = 5;
            this.printVoucher.Text = "Skriv ut pågående kvitto som nota";
            this.printVoucher.UseVisualStyleBackColor = true;
            this.printVoucher.Click += new EventHandler(this.printVoucher_Click);
            // 
            // printParkedReceiptAsNote
            // 
            this.printParkedReceiptAsNote.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.printParkedReceiptAsNote.Location = new Point(485, 284);
            this.printParkedReceiptAsNote.Name = "printParkedReceiptAsNote";
            this.printParkedReceiptAsNote.Size = new Size(136, 52);
            this.printParkedReceiptAsNote.TabIndex = 6;
            this.printParkedReceiptAsNote.Text = "Skriv ut markerad parkerat kvitto som nota";
            this.printParkedReceiptAsNote.UseVisualStyleBackColor = true;
            this.printParkedReceiptAsNote.Click += new EventHandler(this.printParkedReceiptAsNote_Click);
            // 
            // datastoreIdColumn
            // 
            this.datastoreIdColumn.DataPropertyName = "DatastoreId";
            this.datastoreIdColumn.HeaderText = "DatastoreId";
            this.datastoreIdColumn.Name = "datastoreIdColumn";
            this.datastoreIdColumn.ReadOnly = true;
            this.datastoreIdColumn.Visible = false;
            // 
            // resumeReceiptColumn
            // 
            this.resumeReceiptColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.resumeReceiptColumn.DataPropertyName = "DatastoreId";
            this.resumeReceiptColumn.HeaderText = "";
            this.resumeReceiptColumn.MinimumWidth = 80;
            this.resumeReceiptColumn.Name = "resumeReceiptColumn";
            this.resumeReceiptColumn.ReadOnly = true;
            this.resumeReceiptColumn.Text = "Aktivera";
            this.resumeReceiptColumn.UseColumnTextForButtonValue = true;
            this.resumeReceiptColumn.Width = 80;
            // 
            // parkedDateColumn
            // 
            this.parkedDateColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.parkedDateColumn.DataPropertyName = "PausedTime";
            this.parkedDateColumn.HeaderText = "Parkerad den";
            this.parkedDateColumn.Name = "parkedDateColumn";
            this.parkedDateColumn.ReadOnly = true;
            this.parkedDateColumn.Width = 96;
            // 
            // parkedNote
            // 
            this.parkedNote.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.parkedNote.DataPropertyName = "PauseNoteDisplay";
            noteCellStyle.WrapMode = DataGridViewTriState.True;
            this.parkedNote.DefaultCellStyle = noteCellStyle;
            this.parkedNote.HeaderText = "Notering";
            this.parkedNote.Name = "parkedNote";
            this.parkedNote.ReadOnly = true;
            // 
            // sumColumn
            // 
            this.sumColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.sumColumn.DataPropertyName = "TotalNetPrice";
            sumCellStyle.Format = "C2";
            sumCellStyle.NullValue = null;
            this.sumColumn.DefaultCellStyle = sumCellStyle;
            this.sumColumn.HeaderText = "Summa";
            this.sumColumn.Name = "sumColumn";
            this.sumColumn.ReadOnly = true;
            this.sumColumn.Width = 67;
            // 
            // ISUParkReceiptControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.printParkedReceiptAsNote);
            this.Controls.Add(this.printVoucher);
            this.Controls.Add(this.loadingLabel);
            this.Controls.Add(this.btnSplitReceipt);
            this.Controls.Add(this.btnParkCurrentWithNote);
            this.Controls.Add(this.parkedReceiptGrid);
            this.Controls.Add(this.btnParkCurrent);
            this.Name = "ISUParkReceiptControl";
            this.Size = new Size(624, 397);
            ((System.ComponentModel.ISupportInitialize)(this.parkedReceiptGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Button btnParkCurrent;
        /// <summary>
        /// Read-only, single-row selection; rebound only through SortParkedReceipt.
        /// </summary>
        private DataGridView parkedReceiptGrid;
        private Button btnParkCurrentWithNote;
        private Button btnSplitReceipt;
        /// <summary>
        /// Loads the full central list; started only by UpdateReceiptList.
        /// </summary>
        private System.ComponentModel.BackgroundWorker centralBackgroundWorker;
        private Label loadingLabel;
        private Timer timer1;
        /// <summary>
        /// Only checks whether the central list changed; started by timer1.
        /// </summary>
        private System.ComponentModel.BackgroundWorker checkForUpdatesWorker;
        private Button printVoucher;
        private Button printParkedReceiptAsNote;
        private DataGridViewTextBoxColumn datastoreIdColumn;
        private DataGridViewButtonColumn resumeReceiptColumn;
        private DataGridViewTextBoxColumn parkedDateColumn;
        private DataGridViewTextBoxColumn parkedNote;
        private DataGridViewTextBoxColumn sumColumn;
    }
}
