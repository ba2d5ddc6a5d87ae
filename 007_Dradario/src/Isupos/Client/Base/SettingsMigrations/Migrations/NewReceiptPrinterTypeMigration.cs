/*
 * Turns the old ReceiptPrinter80mm flag into a printer type: TMT_88V when the flag is true or
 * unset, and TMT_20 when it is false. The same type is written to both the receipt and the bong
 * printer type settings.
 */
using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;

namespace Dradario.Isupos.Client.Base.SettingsMigrations.Migrations
{
    public class NewReceiptPrinterTypeMigration : Migration
    {
        public override string Name
        {
            get
            {
                return "NewReceiptPrinterType";
            }
        }

        protected override void Execute()
        {
            var newPrinterType = PrinterType.TMT_88V;

            if (!Cashier.GetSetting<bool>("ReceiptPrinter80mm", true))
                newPrinterType = PrinterType.TMT_20;

            Cashier.SetSetting("Receipt.Printer.Type", newPrinterType);
            Cashier.SetSetting("Bong.Printer.Type", newPrinterType);
        }
    }
}
