/*
 * Keeps single articles in step between this client and a central article REST service. Load
 * fetches one article on a background worker thread and waits at most five seconds. A successful
 * result is handed to Cashier.UpdateArticleInDBFromCentralArt. On a timeout, a static grace time
 * shared by every instance blocks later loads for five minutes. Save maps a local ArticleEntry
 * onto the central model, posts it as a one-element list and waits for the worker to finish,
 * reporting the first result's success and the article it returned. Credentials and the base URL
 * are read from settings once, in the constructor.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ArticleUpdater
{
    public class SingleArticleSynchronizer
    {
        #region Public Methods
        public SingleArticleSynchronizer()
        {
            // Username and password fall back to empty strings when the settings are absent.
            auth = new ClientAuthentication()
            {
                AuthenticationType = AuthenticationType.BearerToken
               ,
                Username = Cashier.GetSetting("CentralServiceUsername", ""),
                Password = Cashier.GetSetting("CentralServicePassword", "")
            };
            // A null setting becomes an empty string, so request URLs then start with the path
            // alone, such as "/api/v2/articles/".
            baseUrl = Cashier.GetSetting("CentralServiceUrl", "https://central-service.example") ?? "";
        }

        private string LoadArticleUrl(string art)
        {
            // The article number is URL-encoded, so "A 1&2" is sent as "A+1%262" and cannot break
            // the query string.
            return $"{baseUrl}/api/v3/articles/article?articlenumber={WebUtility.UrlEncode(art)}";
        }

        private string SaveArticleUrl()
        {
            return $"{baseUrl}/api/v2/articles/";
        }

        public bool Load(string articleNumber)
        {
            if (!Cashier.IsCentralServiceActive)
                return false;
            DateTime graceTime;
            // GraceTime is static and can be written by a caller on another thread, so reads and
            // writes both take the shared lock.
            lock (IronMaiden)
            {
                graceTime = GraceTime;
            }
            // While the grace time lies in the future, no request is made at all.
            if (graceTime > DateTime.Now)
            {
                log.Debug("Ignoring. Grace time not expired.");
                return false;
            }

            Thread t = new Thread(() =>
            {
                try
                {
                    var client = new RestApiClient<CentralArticleResultEx>(LoadArticleUrl(articleNumber), auth);
                    // Result blocks only the worker thread; the caller is bounded by the Join
                    // below.
                    var res = client.Get().Result;
                    if (res != null && res.Success)
                    {
                        Cashier.UpdateArticleInDBFromCentralArt(res);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Unable to load article from Apps", ex);
                }

            })
            { IsBackground = true };
            t.Start();
            // After 5000 ms the worker is left running in the background and may still update the
            // database later. A return of true only means the worker finished in time; it does not
            // mean the request succeeded or the article was found.
            if (!t.Join(5000))
            {
                // For example, a timeout at 10:00:00 makes every Load on any instance return false
                // until 10:05:00.
                var gt = DateTime.Now.AddMinutes(5);
                log.DebugFormat("Too long response time from Apps. Grace time set to {0:yyyy-MM-dd HH:mm:ss}", gt);
                lock (IronMaiden)
                {
                    GraceTime = gt;
                }
                return false;
            }
            return true;
        }

        public bool Save(ArticleEntry article, out CentralArticleEntry appsArticle)
        {
            // The out value stays null unless the service reports success and returns an article.
            appsArticle = null;
            CentralArticleEntry savedArticle = null;
            if (!Cashier.IsCentralServiceActive)
                return false;

            // Nullable VAT rates keep null through the int? cast, Ackumulative is the inverse of
            // NonAccumulative, and a blank GroupGuid is sent as the marker "API-NULL".
            CentralArticleEntry appArt = new CentralArticleEntry
            {
                ArticleType = (int)article.ArticleType
               ,
                SalesAccount = article.AccountNumber,
                Active = article.Active,
                ArticleNumber = article.ArticleNumber,
                Barcode = article.Barcode,
                CostPrice = article.CostPrice,
                PriceIncVat = article.NetPrice,
                GroupName = article.GroupName,
                Name = article.Name,
                IsStockItem = article.Stocked,
                Description = article.Text,
                Unit = article.Unit,
                VatRateDec = article.Vat,
                ProductModel = article.ProductModel,
                AttributeCombo = article.Attributes,
                SubArticles = article.ConnectedArticlesCentral,
                UseScale = article.UseScale,
                AskForSerial = article.AskForSerialNumber,
                Ackumulative = !article.NonAccumulative,
                ConnectedCompany = article.ForLegal,
                BongType = (int)article.VoucherPrintType,
                BongPrinter = (int)article.VoucherPrinter,
                BongText = article.VoucherDialogTexts,
                BongShowDialouge = article.ShowVoucherEditDialog,
                CommissionValue = article.CommissionValue,
                IsOpenArticle = article.OpenArticle,
                CostCenter = article.CostCenter,
                Project = article.Project,
                VatServiceRepair = article.VatRateServiceRepair == null ? (int?)null : (int)article.VatRateServiceRepair,
                VatTakeAway = article.VatRateTakeAway == null ? (int?)null : (int)article.VatRateTakeAway,
                SalesAccountServiceRepair = article.AccountServiceRepair,
                SalesAccountTakeAway = article.AccountTakeAway,
                AccountCodeGuid = article.AccountCodeGuid,
                GroupGuid = String.IsNullOrWhiteSpace(article.GroupGuid) ? "API-NULL" : article.GroupGuid,
                IsQuickButton = article.IsQuickButton,
                Files = null,
                TicketType = (int)article.TicketType,
                Quantity = null,
                IsActive = article.Active,

                BongNumberOfCopies = article.VoucherCopies,
                BarcodeAlternatives = article.BarcodeAlternatives
            .Select(barcode => new ArticleBarcode
            {
                Barcode = barcode
            }).ToList(),

                ArticleGoodsType = article.GoodsType
            };
            // wasOk and savedArticle are captured by the lambda, written on the worker and read
            // only after Join, which guarantees the writes are visible.
            bool wasOk = false;
            Thread t = new Thread(() =>
            {
                try
                {
                    var client = new RestApiClient<List<CentralArticleEntry>, CentralArticlesResultEx>(SaveArticleUrl(), auth, logClientSettings: true, logMessageOnSuccessfulResponse: true, logPostData: true);
                    // The service takes a list, so the single article is wrapped in one, and only
                    // its first result is examined.
                    var res = client.Post(new List<CentralArticleEntry> { appArt }, false).Result;
                    if (res != null && res.list != null)
                    {
                        var fr = res.list.FirstOrDefault();
                        if (fr != null)
                        {
                            wasOk = fr.Success;
                            if (!fr.Success)
                            {
                                // ExtraInformation lines from the service are joined with newlines
                                // into the error log.
                                log.ErrorFormat("Unable to update article {0} in Apps: {1}", article.ArticleNumber, string.Join("\n", fr.ExtraInformation));
                            }
                            else
                            {
                                savedArticle = fr.Article;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Unable to update article " + article.ArticleNumber, ex);
                }
            })
            { IsBackground = true };
            t.Start();
            // This Join has no timeout, so Save blocks as long as the request takes and is not
            // limited by the grace time.
            t.Join();
            if (savedArticle != null)
            { appsArticle = savedArticle; }
            return wasOk;
        }

        #endregion
        #region Private
        /// <summary>
        /// A static lock shared across all instances, because GraceTime is static too.
        /// </summary>
        private static readonly object IronMaiden = new object();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The initial value lies in the past, so the first Load always proceeds to a request.
        /// </summary>
        private static DateTime GraceTime = new DateTime(1970, 1, 1);
        #endregion
        private ClientAuthentication auth;
        private string baseUrl;
    }
}
