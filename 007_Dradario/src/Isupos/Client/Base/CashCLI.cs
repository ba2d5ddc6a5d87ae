using System;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The till on the console (Main.StartCLI / Main.StartWhoAmI): it opens the datastore and runs
    /// the Cashier's own sale calls from typed lines.
    /// </summary>
    public class CashCLI
    {
        /// <summary>Prints the till's identity as its settings hold it.</summary>
        public void WhoAmI()
        {
            Cashier.ConnectToDatabase();
            foreach (string key in new[] { "CompanyName", "CompanyOrgNr", "CashierNumber", "PosSerialNumber", "__clientID" })
                Console.WriteLine(key + ": " + Cashier.GetSettingString(key));
            Cashier.DisconnectFromDatabase();
        }

        /// <summary>
        /// Reads lines until "quit" or the end of input: "login USER [PASSWORD]", "logout", "pay" (cash
        /// for what is left, then the receipt is completed and a new one begun); any other line is
        /// an article number, added once to the receipt.
        /// </summary>
        public void Start()
        {
            Cashier.ConnectToDatabase();
            Cashier.NewReceipt();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    if (words[0] == "login" && words.Length >= 2)
                    {
                        Cashier.Login(words[1], words.Length > 2 ? words[2] : "");
                        Console.WriteLine(Cashier.DS.CurrentUser?.Username ?? "-");
                    }
                    else if (words[0] == "logout")
                        Cashier.Logout();
                    else if (words[0] == "pay")
                        Pay();
                    else
                    {
                        ReceiptEntry receipt = Cashier.AddArticleToCurrentReceipt(words[0], 1M);
                        Console.WriteLine("{0} {1:0.00}", receipt.ArticleCount, receipt.TotalNetPrice);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            Cashier.Logout();
            Cashier.DisconnectFromDatabase();
        }

        private static void Pay()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            receipt.Payments.Add(new ReceiptPayment { Amount = Cashier.StillToPay(false), PaymentType = ReceiptPaymentEnum.Cash, Reference = "" });
            if (!Cashier.CompleteCurrentReceipt(""))
                return;
            Console.WriteLine("{0} {1:0.00}", receipt.ReceiptNumber, receipt.TotalNetPrice);
            Cashier.NewReceipt();
            Cashier.SetSetting("__currentCash", Cashier.GetSetting("__currentCash", 0M) + receipt.PaymentCashAmount - receipt.Exchange);
        }
    }
}
