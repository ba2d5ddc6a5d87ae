using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Only one instance of this application
            // A named mutex is kept inside its own process under Mono, so the one instance holds a
            // lock on a file in the machine-wide data folder instead: a second copy, from any
            // session, exits here and never shows any window.
            FileStream mutex = new FileStream(ApplicationSettings.DataPath + "\\LorbeDor.Apps.Vouhcer.Printing.lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            bool createdNew = true;
            try { mutex.Lock(0, 1); } catch (IOException) { createdNew = false; }
            if (!createdNew)
            {
                mutex.Close();
                return;
            }

            log.Debug("** Application start. Using datapath: " + ApplicationSettings.DataPath);

            // Dates and numbers follow Swedish rules, but the currency fields below come from the
            // machine's own culture, so amounts keep the local currency symbol and layout.
            CultureInfo cultureInfo = new CultureInfo("sv-SE");
            // Culture info cannot be null, therefore a try catch to avoid execptions.
            try
            {
                CultureInfo c = Thread.CurrentThread.CurrentCulture;
                cultureInfo.NumberFormat.CurrencyDecimalDigits = c.NumberFormat.CurrencyDecimalDigits;
                cultureInfo.NumberFormat.CurrencyDecimalSeparator = c.NumberFormat.CurrencyDecimalSeparator;
                cultureInfo.NumberFormat.CurrencyGroupSeparator = c.NumberFormat.CurrencyGroupSeparator;
                cultureInfo.NumberFormat.CurrencyGroupSizes = c.NumberFormat.CurrencyGroupSizes;
                cultureInfo.NumberFormat.CurrencyNegativePattern = c.NumberFormat.CurrencyNegativePattern;
                cultureInfo.NumberFormat.CurrencyPositivePattern = c.NumberFormat.CurrencyPositivePattern;
                cultureInfo.NumberFormat.CurrencySymbol = c.NumberFormat.CurrencySymbol;
            }
            catch (Exception ex)
            {
                // If copying fails, the Swedish culture is still applied with whatever currency
                // fields were already copied.
                log.Error(ex.Message, ex);
            }
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppContext appContext = new AppContext();

            try
            {
                Application.Run(appContext);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            finally
            {
                log.Debug("** Application terminated. Bye bye!");
                // Closing in finally frees the name even after Run throws, so a later copy can
                // start.
                mutex.Close();
            }
        }
    }
}
