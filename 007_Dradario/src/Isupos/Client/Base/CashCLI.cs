/*
 * Drives the till from a text console. It reads commands line by line from a TextReader and writes
 * answers to a TextWriter; these default to the process console. WhoAmI and Start both connect the
 * Cashier data store first and disconnect it in a finally block. Start also sets VAT and accounts,
 * then passes each line's words to Run. Run handles help, whoami, login and logout, and hands
 * every other word to RunSale only while a user is logged in.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.LicenseHandler;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The till in a console (-cli) and the till's identity (-whoami). Commands are read one per
    /// line and go to the same Cashier calls the window uses.
    /// </summary>
    public class CashCLI
    {
        private readonly TextReader input;
        private readonly TextWriter output;

        public CashCLI() : this(Console.In, Console.Out) { }

        public CashCLI(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        /// <summary>Prints who the till is: company, register, licence and user.</summary>
        public void WhoAmI()
        {
            // Connects before any setting is read; the finally disconnects even if a lookup
            // throws.
            Cashier.DS.Connect();
            try
            {
                WriteIdentity();
            }
            finally
            {
                Cashier.DS.Disconnect();
            }
        }

        private void WriteIdentity()
        {
            ISULicense license = new ISULicense(Cashier.GetSettingString("LicenseKey"), Cashier.GetSettingString("CompanyOrgNr"));
            output.WriteLine("Company: " + Cashier.GetSettingString("CompanyName"));
            output.WriteLine("Organisation number: " + LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr")));
            output.WriteLine("Cashier number: " + Cashier.GetSettingString("CashierNumber"));
            output.WriteLine("Country: " + LocaleManager.Legal);
            // ValidLicense decides between the licence number, with a demo marker, and "none".
            output.WriteLine("Licence: " + (license.ValidLicense ? license.LicenseNumberString + (license.IsDemoLicense ? " (demo)" : "") : "none"));
            output.WriteLine("Serial number: " + (license.SerialNumber ?? ""));
            output.WriteLine("Version: " + Cashier.BootstrapVersion);
            output.WriteLine("User: " + (Cashier.DS.CurrentUser?.Username ?? "(not logged in)"));
        }

        /// <summary>Reads and runs commands until "quit" or the end of the input.</summary>
        public void Start()
        {
            Cashier.DS.Connect();
            // Only Start sets VAT and accounts; WhoAmI reads settings without doing so.
            Cashier.SetVatAndAccounts();
            try
            {
                output.WriteLine("Type 'help' for the commands.");
                string line;
                // ReadLine returns null at the end of input, which ends the loop the same way quit
                // does.
                while ((line = input.ReadLine()) != null)
                {
                    // "  add  1001   2 " gives add, 1001, 2, and a blank line gives no words and
                    // is skipped. Only spaces separate words.
                    string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0)
                        continue;
                    // Matching is case-sensitive, so QUIT does not end the loop.
                    if (words[0] == "quit" || words[0] == "exit")
                        break;
                    try
                    {
                        Run(words);
                    }
                    catch (Exception ex)
                    {
                        // Only the message is printed, for example the FormatException of a bad
                        // amount; the loop then reads the next line.
                        output.WriteLine("Error: " + ex.Message);
                    }
                }
            }
            finally
            {
                // Logs out and disconnects however the loop ended: quit, end of input, or an
                // exception outside the per-line catch.
                Cashier.Logout();
                Cashier.DS.Disconnect();
            }
        }

        private void Run(string[] words)
        {
            switch (words[0])
            {
                case "help":
                    output.WriteLine("login USER PASSWORD | logout | whoami | new | add ARTICLENUMBER [QUANTITY] | show | pay cash|card AMOUNT | complete | cashin AMOUNT | cashout AMOUNT | quit");
                    break;
                case "whoami":
                    WriteIdentity();
                    break;
                case "login":
                    // Missing words become empty strings, so a bare "login" tries an empty user
                    // and password. Success is judged by CurrentUser being set afterwards, and a
                    // receipt is opened if none exists.
                    Cashier.Login(Arg(words, 1), Arg(words, 2));
                    output.WriteLine(Cashier.DS.CurrentUser != null ? "Logged in as " + Cashier.DS.CurrentUser.Username : "Login failed");
                    if (Cashier.DS.CurrentUser != null && Cashier.DS.CurrentReceipt == null)
                        Cashier.NewReceipt();
                    break;
                case "logout":
                    Cashier.Logout();
                    output.WriteLine("Logged out");
                    break;
                default:
                    // Every word not handled above, unknown ones included, first needs a logged-in
                    // user.
                    if (Cashier.DS.CurrentUser == null)
                    {
                        output.WriteLine("Log in first");
                        return;
                    }
                    RunSale(words);
                    break;
            }
        }

        private void RunSale(string[] words)
        {
            switch (words[0])
            {
                case "new":
                    Cashier.NewReceipt();
                    output.WriteLine("New receipt");
                    break;
                case "add":
                    // Quantity defaults to 1, and "add 1001 2,5" adds 2.5. A null return means the
                    // article was not added; the receipt is shown either way.
                    decimal quantity = words.Length > 2 ? Amount(words[2]) : 1M;
                    if (Cashier.AddArticleToCurrentReceipt(Arg(words, 1), quantity, false) == null)
                        output.WriteLine("Unknown article " + Arg(words, 1));
                    Show();
                    break;
                case "show":
                    Show();
                    break;
                case "pay":
                    ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                    // Any method word other than card sets the cash amount. Each pay replaces that
                    // method's amount rather than adding to it, and a missing amount throws from
                    // Amount.
                    decimal amount = Amount(Arg(words, 2));
                    if (Arg(words, 1) == "card")
                        receipt.PaymentCreditCardAmount = amount;
                    else
                        receipt.PaymentCashAmount = amount;
                    // Change is printed only when Exchange is positive; otherwise 0.00 is shown.
                    output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Left to pay {0:0.00}, change {1:0.00}", Cashier.StillToPay(false), receipt.Exchange > 0 ? receipt.Exchange : 0M));
                    break;
                case "complete":
                    // Completion is refused unless StillToPay is exactly zero.
                    if (Cashier.StillToPay(false) != 0)
                    {
                        output.WriteLine("The receipt is not paid");
                        return;
                    }
                    // The receipt is held before completing so its number and control code can be
                    // printed afterwards. A new receipt follows only on success.
                    ReceiptEntry done = Cashier.GetCurrentReceipt();
                    if (Cashier.CompleteCurrentReceipt(""))
                    {
                        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Receipt {0} completed, control code {1}", done.ReceiptNumber, done.ControlID));
                        Cashier.NewReceipt();
                    }
                    else
                        output.WriteLine("The receipt could not be completed");
                    break;
                case "cashin":
                    output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Float {0:0.00}", Cashier.RegisterCash(Amount(Arg(words, 1)))));
                    break;
                case "cashout":
                    // cashout passes the negated amount, so "cashout 50" gives -50 to
                    // RegisterCash; the float printed is what RegisterCash returns.
                    output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Float {0:0.00}", Cashier.RegisterCash(-Amount(Arg(words, 1)))));
                    break;
                default:
                    output.WriteLine("Unknown command " + words[0]);
                    break;
            }
        }

        private void Show()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // Columns are number in 10 and name in 24, left-aligned; quantity in 8 with up to
            // three decimals and sum in 10, right-aligned. Longer values widen their column.
            foreach (ReceiptArticleEntry article in receipt.Articles)
                output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,-10} {1,-24} {2,8:0.###} {3,10:0.00}", article.ArticleNumber, article.Name, article.Quantity, article.NetPriceSum));
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "Total {0:0.00}", receipt.TotalNetPrice));
        }

        private static string Arg(string[] words, int index)
        {
            // An index past the end gives an empty string instead of an exception.
            return words.Length > index ? words[index] : "";
        }

        private static decimal Amount(string text)
        {
            // Comma and point both act as the decimal mark, so "12,50" and "12.50" both give
            // 12.50. An empty or non-numeric text throws, and Start prints that as an error.
            return decimal.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
    }
}
