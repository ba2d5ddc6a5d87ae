using System;
using System.IO;
using System.Reflection;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.LicenseHandler;

namespace Tests
{
    /// <summary>
    /// The real Cashier of part 007 behind the start gates on a fresh datastore, as the sale tests
    /// share it: Fentelor's SQLite + ESENT stores in a temp folder, the presets Main makes at start,
    /// org number 5566778899, till 1, part 010's none-control-unit and the given articles.
    /// </summary>
    internal static class Till
    {
        public static string Open(string name, params ArticleEntry[] articles)
        {
            string dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The datastore the bootstrap (part 021) creates: Fentelor's (part 004).
            Cashier.DS = new Fentelor.DbManager.Datastore(dir);
            Cashier.ConnectToDatabase();
            Cashier.CommonAppDataPath = dir;
            Cashier.LIC = new ISULicense("", "5566778899");
            typeof(Main).GetMethod("PresetSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(Main).GetMethod("PresetAccountSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Cashier.SetSetting("CompanyOrgNr", "5566778899");
            Cashier.SetSetting("CashierNumber", "1");
            Cashier.SetVatAndAccounts();
            ReceiptEntry.RoundingType = LocaleManager.RoundingType;
            Cashier.CB = new Dradario.Isupos.Client.ControlBox.NoneControlBox();
            foreach (ArticleEntry article in articles)
                Cashier.DS.ArticleDatastore.Store(article);
            return dir;
        }

        /// <summary>A step of Main's start after its gates (a private method of Main), run as the start runs it.</summary>
        public static void Start(string step, params object[] args) =>
            Start((Main)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Main)), step, args);

        /// <summary>A step of the given Main's start (one the bootstrap has set up).</summary>
        public static void Start(Main main, string step, params object[] args) =>
            typeof(Main).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(main, args);

        public static void Close(string dir)
        {
            Cashier.DS.CurrentUser = null;
            Cashier.CashDrawerWatchdog = null;
            Cashier.DisconnectFromDatabase();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>The receipt printer is a CUPS-PDF queue, ReceiptPDF unless named (stubs/cups-pdf-printer.sh).</summary>
        public static void ReceiptPrinterIsACupsQueue(string queue = "ReceiptPDF")
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh")))
                root = root.Parent;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("bash", Path.Combine(root.FullName, "stubs", "cups-pdf-printer.sh") + " " + queue) { UseShellExecute = false }).WaitForExit();
            Cashier.ReceiptPrinter.Name1 = queue;
        }
    }
}
