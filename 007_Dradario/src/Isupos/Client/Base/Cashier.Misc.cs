using System;
using System.Collections.Generic;
using System.Media;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Modules;
using FenviFen.Cashier;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>A payment feature of the till: whether it is on, and what the service sent with it.</summary>
    [Serializable]
    public class CashierPaymentFeature : CashierFeature
    {
        public Dictionary<string, string> ExtraInformation { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>An Apps integration the till may use (ticket orders): whether it is on and how to reach it.</summary>
    [Serializable]
    public class AppsIntegration
    {
        public bool IsEnabled { get; set; }
        public AppsCredentials Credentials { get; set; }
    }

    [Serializable]
    public class AppsCredentials
    {
        public string Endpoint { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public partial class Cashier
    {
        public static CashierPaymentFeature SwishPayment
        {
            get { return GetSetting("Integration.Swish.CashierFeature", new CashierPaymentFeature()); }
        }

        public static CashierPaymentFeature VippsPayment
        {
            get { return GetSetting("Integration.Vipps.CashierFeature", new CashierPaymentFeature()); }
        }

        public static AppsIntegration AppsTicketOrder
        {
            get { return GetSetting<AppsIntegration>("Integration.AppsTicketOrder", null); }
        }

        /// <summary>The names card payments are shown under, by bookkeeping account.</summary>
        public static List<CardPaymentInfo> CardPaymentName
        {
            get { return GetSetting("CardPaymentName", new List<CardPaymentInfo>()); }
        }

        /// <summary>
        /// Gives the articles their VAT rates from the settings "Vat0".."Vat6", "VatMarginProfit"
        /// and "DefaultVatType", and their default bookkeeping accounts from the settings
        /// "AccountSale{type}{vat}" (e.g. AccountSaleGoodsVat1), "AccountSale{type}" and
        /// "Account{type}" (margin-profit goods).
        /// </summary>
        public static void SetVatAndAccounts()
        {
            ArticleEntry.Vat0 = GetSetting<decimal>("Vat0");
            ArticleEntry.Vat1 = GetSetting<decimal>("Vat1");
            ArticleEntry.Vat2 = GetSetting<decimal>("Vat2");
            ArticleEntry.Vat3 = GetSetting<decimal>("Vat3");
            ArticleEntry.Vat4 = GetSetting<decimal>("Vat4");
            ArticleEntry.Vat5 = GetSetting<decimal>("Vat5");
            ArticleEntry.Vat6 = GetSetting<decimal>("Vat6");
            ArticleEntry.VatMarginProfit = GetSetting<decimal>("VatMarginProfit");
            ArticleEntry.DefaultVatType = (ArticleVatType)GetSetting<int>("DefaultVatType", (int)ArticleVatType.Vat3);
            ArticleEntry.UseAccountCodesOnArticles = UseAccountCodesOnArticles;
            var accounts = new AccountTranslation();
            foreach (ArticleTypeEnum type in Enum.GetValues(typeof(ArticleTypeEnum)))
            {
                foreach (ArticleVatType vat in Enum.GetValues(typeof(ArticleVatType)))
                {
                    object account = GetSetting("AccountSale" + type + vat)
                        ?? (vat == ArticleVatType.VatMarginProfit ? GetSetting("AccountSale" + type) ?? GetSetting("Account" + type) : null);
                    if (account is int number)
                        accounts.AddAccount(type, vat, number);
                }
            }
            ArticleEntry.DefaultAccounts = accounts;
        }

        /// <summary>Opens the customer window on the screen the settings name, when there is one.</summary>
        public static void InitalizeVGADisplay()
        {
            int screenIndex = GetSetting("VGADisplay.Screen", -1);
            var screens = System.Windows.Forms.Screen.AllScreens;
            if (screenIndex < 0 || screenIndex >= screens.Length)
                return;
            VGADisplay.ExternalMonitor = new VGADisplay
            {
                FontSizePercent = GetSetting("VGADisplay.FontSizePercent", 100),
                ShowTotalRounding = GetSetting("VGADisplay.ShowTotalRounding", true),
                ShowTotalNoRounding = GetSetting("VGADisplay.ShowTotalNoRounding", true)
            };
            VGADisplay.ExternalMonitor.ShowOnMonitor(screens[screenIndex]);
        }

        private static SoundPlayer warningSound;

        /// <summary>Loads the sound played on warnings, when one is chosen.</summary>
        public static void LoadWarningSound()
        {
            string file = GetSettingString("WarningSoundFile");
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
                return;
            warningSound = new SoundPlayer(file);
            warningSound.LoadAsync();
        }

        /// <summary>Every article of the register, for the article lists.</summary>
        public static List<ArticleEntry> GetArticleList()
        {
            return DS.ArticleDatastore.GetArticleEntryList();
        }
            /// <summary>Set when the last article update from Visma failed.</summary>
        public static bool HasUpdatingFromVismaError { get; private set; }

        /// <summary>Raised when an article update from Visma starts or ends.</summary>
        public static event EventHandler UpdatingFromVismaChanged;

        /// <summary>
        /// Updates, in the background, the name and price of every article of the register from
        /// Visma; one update runs at a time.
        /// </summary>
        public static void UpdateArticlesFromVisma()
        {
            if (IsUpdatingFromVisma || VismaWcf == null)
                return;
            IsUpdatingFromVisma = true;
            HasUpdatingFromVismaError = false;
            UpdatingFromVismaChanged?.Invoke(null, EventArgs.Empty);
            new System.Threading.Thread(() =>
            {
                try
                {
                    foreach (ArticleEntry article in DS.ArticleDatastore.GetArticleEntryList())
                    {
                        var visma = VismaWcf.ArticleGet(article.ArticleNumber);
                        if (visma.Status != Dradario.Isupos.ISUVisma.ServiceLibrary.ResultStatusEnum.OK)
                            continue;
                        article.Name = visma.Name;
                        article.NetPrice = visma.PriceIncVat;
                        DS.ArticleDatastore.Store(article);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Updating the articles from Visma failed.", ex);
                    HasUpdatingFromVismaError = true;
                }
                finally
                {
                    IsUpdatingFromVisma = false;
                    UpdatingFromVismaChanged?.Invoke(null, EventArgs.Empty);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
