/*
 * Adds two printer combo boxes above the wait-time rows. The boxes are not in the base page's row
 * list, so UpdateFields and Save read and write their two settings themselves. UpdateFields fills
 * the boxes' lists and text and then reloads the rows. Save writes the printer names only after
 * the rows were saved without a refused value.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing.Printing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The "receipt, reports and printers" tab: the receipt and report printers (chosen among the
    /// printers installed on the machine) and how long a print is waited for.
    /// </summary>
    public class ISUPrinterSettingsControl : ISUSettingsPage
    {
        internal ComboBox ReceiptPrinter;
        internal ComboBox ReportPrinter;

        public ISUPrinterSettingsControl()
        {
            // The box names differ from the setting keys used for them, ReceiptPrinterName and
            // ReportPrinterName.
            ReceiptPrinter = AddPrinterChoice("Kvittoskrivare", "ReceiptPrinter");
            ReportPrinter = AddPrinterChoice("Rapportskrivare", "ReportPrinter");
            AddSetting("Vänta på utskrift", "WaitForPrint", true);
            // With int rows, non-numeric text is refused on save even when the setting was never
            // set.
            AddSetting("Längsta väntetid (s)", "WaitForPrintMaxTime", type: typeof(int));
            AddSetting("Kortaste väntetid (s)", "WaitForPrintMinTime", type: typeof(int));
        }

        private ComboBox AddPrinterChoice(string label, string name)
        {
            // A default combo box also accepts typed text, so a printer missing from the list can
            // still be entered.
            ComboBox box = new ComboBox() { Name = name, Width = 360 };
            Fields.Controls.Add(new Label() { Text = Translation.Manager.Tr(label), AutoSize = false, Width = 250, Height = 24 });
            Fields.Controls.Add(box);
            return box;
        }

        /// <summary>Reads the printer list and the settings again.</summary>
        public void UpdateFields()
        {
            foreach (ComboBox box in new[] { ReceiptPrinter, ReportPrinter })
            {
                // The list is cleared each time, so repeated calls do not duplicate the printer
                // names.
                box.Items.Clear();
                try
                {
                    foreach (string printer in PrinterSettings.InstalledPrinters)
                        box.Items.Add(printer);
                }
                catch
                {
                    // No print system: the name is typed.
                }
            }
            // Text is set after the list is filled. A stored name that is not in the list still
            // shows as typed text.
            ReceiptPrinter.Text = Cashier.GetSettingString("ReceiptPrinterName") ?? "";
            ReportPrinter.Text = Cashier.GetSettingString("ReportPrinterName") ?? "";
            LoadFields();
        }

        public override bool Save()
        {
            if (!base.Save())
                return false;
            // These are written only after base.Save returns true, so a refused row leaves the
            // printer settings unchanged as well.
            Cashier.SetSetting("ReceiptPrinterName", ReceiptPrinter.Text);
            Cashier.SetSetting("ReportPrinterName", ReportPrinter.Text);
            return true;
        }
    }
}
