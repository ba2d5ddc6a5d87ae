/*
 * Wraps a remote SOAP service for licence info, articles, receipts, member and value cards, shared
 * warehouse data entries and personnel check-in and check-out. Most public methods start from a
 * pre-filled Error result and open a channel with a URL and credentials read from cashier
 * settings. They then make one or a few service calls with username and password, close the
 * channel and return the service's own result. A failed connection returns the pre-filled result
 * instead of throwing. Several methods also queue non-Ok outcomes as text in ErrorBucket.
 * Warehouse methods use a local channel from PrivateConnect and send their payloads as
 * BinaryFormatter bytes.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Dradario.Lagerkoll.CentralServiceLibrary;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using log4net;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using Dradario.Isupos.Data;
using System.IO;
using System.Net.NetworkInformation;
using System.Transactions;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class CentralServiceIntegration
    {
        /* For centralservice to detect isupos 3 */
        const int PROTOCOL_VERSION = 3; 
        /// <summary>
        /// Replaced on every Connect call, and Close closes whichever channel is current, so the
        /// methods using it follow the order Connect, service calls, Close.
        /// </summary>
        protected IIsupos3Service service;
        /// <summary>
        /// Assigned by Connect together with service; PrivateConnect builds its own factory and
        /// leaves this field as it was.
        /// </summary>
        protected ChannelFactory<IIsupos3Service> factory;
        /// <summary>
        /// Both Connect and PrivateConnect reload this from settings, and every service call sends
        /// it as its first argument, followed by the password.
        /// </summary>
        protected string username = "";
        protected string password = "";
        private static readonly ILog log = LogManager.GetLogger(MethodBase
            .GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A new CentralErrorBucket is created here, so the methods below can add errors without
        /// checking for null.
        /// </summary>
        public CentralServiceIntegration()
        {
            ErrorBucket = new CentralErrorBucket();
        }
        /// <summary>
        /// The endpoint is the CentralServiceUrl setting with the fixed relative path appended
        /// after a slash. The setting is therefore read as a base address without the service path.
        /// </summary>
        protected void Connect(bool ignoreCurrencyCheck)
        {
            string str = string.Format("{0}/integration/isupos3/Isupos3Integration.svc", (string)Cashier.GetSetting("CentralServiceUrl"));
            EndpointAddress remoteAddress = new EndpointAddress(new Uri(str));
            BasicHttpBinding binding = new BasicHttpBinding();
            // Transport security is switched on only when the URL starts with https, compared
            // case-insensitively. Any other scheme keeps the BasicHttpBinding default of no
            // security.
            if (str.ToLower().StartsWith("https:"))
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            // Both limits are raised to int.MaxValue so large article and card lists are not cut
            // off by the default quota. With buffered transfer, WCF requires MaxBufferSize to
            // equal MaxReceivedMessageSize, so the two are set together.
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            factory = new ChannelFactory<IIsupos3Service>(binding, remoteAddress);
            service = factory.CreateChannel();
            // Credentials are read after the channel is created, but no call uses them before this
            // point, so the order has no effect.
            username = (string)Cashier.GetSetting("CentralServiceUsername");
            password = (string)Cashier.GetSetting("CentralServicePassword");
            // GetLicenseInfo passes true because it compares the currency itself and reports a
            // mismatch as a Warning result rather than an exception.
            if (ignoreCurrencyCheck)
                return;
            // Throws when the licence currency differs from the till's. The public methods catch
            // this and return their default Error result, so a currency mismatch looks like a
            // connection failure to their callers.
            ValidateCentralCurrency();
        }

        /// <summary>
        /// Uses the same endpoint and binding as Connect, but the factory and channel stay local
        /// and the channel is returned. The shared service field is untouched, and no currency
        /// check is made.
        /// </summary>
        private IIsupos3Service PrivateConnect()
        {
            string str = string.Format("{0}/integration/isupos3/Isupos3Integration.svc", (string)Cashier.GetSetting("CentralServiceUrl"));
            EndpointAddress remoteAddress = new EndpointAddress(new Uri(str));
            BasicHttpBinding binding = new BasicHttpBinding();
            if (str.ToLower().StartsWith("https:"))
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            ChannelFactory<IIsupos3Service> privateFactory = new ChannelFactory<IIsupos3Service>(binding, remoteAddress);
            IIsupos3Service thisService = privateFactory.CreateChannel();
            username = (string)Cashier.GetSetting("CentralServiceUsername");
            password = (string)Cashier.GetSetting("CentralServicePassword");
            return thisService;
        }

        /// <summary>
        /// The default form always runs the currency check, so every method that calls it refuses
        /// to work against an account with another currency.
        /// </summary>
        protected void Connect()
        {
            Connect(false);
        }

        /// <summary>
        /// Closes only the channel in the shared service field; it must follow a Connect that
        /// assigned that field.
        /// </summary>
        protected void Close()
        {
            ((ICommunicationObject)this.service).Close();
        }

        /// <summary>
        /// Closes a channel obtained from PrivateConnect; the warehouse methods pass their local
        /// channel here.
        /// </summary>
        private void PrivateClose(IIsupos3Service pService)
        {
            ((ICommunicationObject)pService).Close();
        }

        protected bool ValidateConnection()
        {
            return false;
        }

        /// <summary>
        /// RegisterSale, GetReceipt, GetMemberCard, IncreaseAmount, AddValueCard and AddMemberCard
        /// append one line of text here for each failure they report.
        /// </summary>
        public CentralErrorBucket ErrorBucket { get; set; }

        public GetLicenseInfoResult GetLicenseInfo()
        {
            // The default result is returned unchanged when the connection cannot be made.
            GetLicenseInfoResult licenseInfoResult = new GetLicenseInfoResult() { Status = ResultStatusEnum.Error, Message = Translation.Manager.Tr("Kan inte ansluta till Apps") };
            try
            {
                // Skips the currency check inside Connect, so a mismatch comes back as data
                // instead of an exception.
                Connect(true);
            }
            catch
            {
                return licenseInfoResult;
            }
            try
            {
                licenseInfoResult = service.GetLicenseInfo(this.username, this.password);
                // The currency is compared only on an Ok result. If the licence code differs from
                // LocaleManager.CurrencyCode, Ok is downgraded to Warning with a message holding
                // both codes. For example, a till in SEK against a licence in EUR yields a Warning
                // showing SEK and EUR.
                if (licenseInfoResult != null && licenseInfoResult.Status == ResultStatusEnum.Ok)
                {
                    //F0005;ccyapp - licence says some other currency
                    if (licenseInfoResult?.LicenseInfo?.CurrencyCode != LocaleManager.CurrencyCode)
                    {
                        licenseInfoResult.Status = ResultStatusEnum.Warning;
                        // A blank or whitespace licence currency is shown as [NULL], so the
                        // message never has an empty pair of brackets.
                        licenseInfoResult.Message = string.Format(Translation.Manager.Tr("Kassans valuta {0} matchar inte valutan för Appskontot ({1})."), LocaleManager.CurrencyCode, (string.IsNullOrWhiteSpace(licenseInfoResult.LicenseInfo.CurrencyCode) ? "[NULL]" : licenseInfoResult.LicenseInfo.CurrencyCode));
                    }
                }

            }
            catch (Exception e)
            {
                // Service errors are logged, and the method still falls through to Close. It
                // returns whatever result was last assigned, which is the default Error if the
                // call itself threw.
                log.Fatal(e);

            }
            Close();
            return licenseInfoResult;
        }

        /// <summary>
        /// Runs on the channel that Connect has just created. An exception from the licence call is
        /// swallowed, so an unreachable licence lookup does not block the connection. Only an Ok
        /// result carrying a different currency sets valid to false.
        /// </summary>
        private void ValidateCentralCurrency()
        {
            GetLicenseInfoResult licenseInfoResult = new GetLicenseInfoResult() { Status = ResultStatusEnum.Error, Message = Translation.Manager.Tr("Kan inte ansluta till Apps") };
            bool valid = true;
            try
            {
                licenseInfoResult = service.GetLicenseInfo(this.username, this.password);
                if (licenseInfoResult.Status == ResultStatusEnum.Ok && licenseInfoResult.LicenseInfo.CurrencyCode != LocaleManager.CurrencyCode)
                {
                    valid = false;
                }
            }
            catch { }
            
            if (!valid)
            {
                // The exception text uses the same message format as GetLicenseInfo's Warning, so
                // both report a mismatch with the same wording.
                throw new Exception(string.Format(Translation.Manager.Tr("Kassans valuta {0} matchar inte valutan för Appskontot ({1})."), LocaleManager.CurrencyCode, (string.IsNullOrWhiteSpace(licenseInfoResult.LicenseInfo.CurrencyCode) ? "[NULL]" : licenseInfoResult.LicenseInfo.CurrencyCode)));
            }
        }

        public GetArticleResult GetArticle(string articleNumber)
        {
            // The default holds an empty ArticleEntry, so callers can read Article even when the
            // connection failed.
            GetArticleResult getArticleResult = new GetArticleResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps"),
                Article = new ArticleEntry()
            };
            try
            {
                Connect();
            }
            catch(Exception ex)
            {
                // The exception, not just its message, is passed to the format, so the log line
                // includes its full ToString output.
                log.ErrorFormat("Kunde inte koppla upp och hämta artikel orsak {0}", ex);
                return getArticleResult;
            }
            try
            {
                // An exception here is only logged; Close still runs and the default Error result
                // with its empty article is returned.
                getArticleResult = this.service.GetArticle(this.username, this.password, articleNumber);
            }
            catch(Exception ex)
            {
                log.ErrorFormat("Kunde inte hämta artikel orsak {0}", ex);
            }
            this.Close();
            return getArticleResult;
        }

        public RegisterSaleResult RegisterSale(ReceiptEntry receipt)
        {
            RegisterSaleResult registerSaleResult = new RegisterSaleResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                // Because Connect runs the currency check, a receipt is never sent to an account
                // whose currency differs from the till's.
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                // Connection failures go into ErrorBucket as well as the log, unlike the other
                // methods' connect handlers.
                ErrorBucket.AddError(ex.Message);
                return registerSaleResult;
            }
            try
            {
                // The caller's receipt is changed in place, so its currency always matches the
                // till's locale before sending.
                receipt.CurrencyCode = LocaleManager.CurrencyCode;

                // For lines with a description and no prepay number, the description is appended
                // to the name. For example, name "Coffee" and description "Large" become "Coffee
                // Large". The receipt object is modified in place, so sending the same object a
                // second time appends the description again.
                foreach (ReceiptArticleEntry articleEntry in receipt.Articles.Where<ReceiptArticleEntry>((Func<ReceiptArticleEntry, bool>)(x => !string.IsNullOrEmpty(x.ArticleDescription) && string.IsNullOrEmpty(x.PrepayNumber))))
                    articleEntry.ArticleName = articleEntry.ArticleName + " " + articleEntry.ArticleDescription;
                registerSaleResult = this.service.RegisterSale(this.username, this.password, receipt);
                // The server message has tabs, carriage returns and line feeds removed, so each
                // bucket entry stays on one line. For example, "a\r\nb" becomes "ab".
                if (registerSaleResult.Status != ResultStatusEnum.Ok)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte synka kvitto") + ": " + receipt.ReceiptNumber + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(registerSaleResult.Message, "\\t|\\n|\\r", ""));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return registerSaleResult;
            }
            this.Close();
            return registerSaleResult;
        }

        public GetArticleListResult GetArticleList()
        {
            GetArticleListResult getArticleListResult = new GetArticleListResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return getArticleListResult;
            }
            try
            {
                // The setting is cast directly to DateTime, so it has to hold a DateTime value;
                // any other type throws into the catch below.
                DateTime lastSyncDate = (DateTime)Cashier.GetSetting("CentralServiceLastArticleSync");
                // The query starts 100 ms after the recorded sync time. For example, a stored
                // 12:00:00.000 is sent as 12:00:00.100, so changes stamped within those first 100
                // ms are not requested.
                getArticleListResult = this.service.GetChangedArticleList(this.username, this.password, lastSyncDate.AddMilliseconds(100.0));
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return getArticleListResult;
            }
            this.Close();
            return getArticleListResult;
        }

        public AddArticleResult AddArticle(ArticleEntry article, string cashierName)
        {
            AddArticleResult addArticleResult = new AddArticleResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return addArticleResult;
            }
            try
            {
                // The protocol version is written onto the caller's article object before it is
                // sent.
                article.ProtocolVersion = PROTOCOL_VERSION;
                addArticleResult = this.service.AddArticle(this.username, this.password, article, cashierName);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return addArticleResult;
            }
            this.Close();
            return addArticleResult;
        }

        public UpdateArticleResult UpdateArticle(ArticleEntry article, string cashierName)
        {
            UpdateArticleResult updateArticleResult = new UpdateArticleResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return updateArticleResult;
            }
            try
            {
                // Same stamping as AddArticle; the caller's article is modified in place.
                article.ProtocolVersion = PROTOCOL_VERSION;
                updateArticleResult = this.service.UpdateArticle(this.username, this.password, article, cashierName);
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return updateArticleResult;
            }
            this.Close();
            return updateArticleResult;
        }

        public GetReceiptResult GetReceipt(string receiptNumber)
        {
            GetReceiptResult getReceiptResult = new GetReceiptResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return getReceiptResult;
            }
            try
            {
                getReceiptResult = this.service.GetReceipt(this.username, this.password, receiptNumber);
                // Failures are queued with the receipt number and the one-line server message, so
                // the bucket shows which receipt failed.
                if (getReceiptResult.Status != ResultStatusEnum.Ok)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte hämta kvitto") + ": " + receiptNumber + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(getReceiptResult.Message, "\\t|\\n|\\r", ""));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return getReceiptResult;
            }
            this.Close();
            return getReceiptResult;
        }

        /// <summary>
        /// errorIsExpected suppresses only the ErrorBucket entry; the failed result is still
        /// returned to the caller.
        /// </summary>
        public MemberCardResult GetMemberCard(string cardNumber, bool errorIsExpected = false)
        {
            MemberCardResult memberCardResult = new MemberCardResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return memberCardResult;
            }
            try
            {
                memberCardResult = this.service.GetMemberCard(this.username, this.password, cardNumber);
                var totalNumberOfSales = memberCardResult.MemberCard.TotalNumberOfSales;
                if (memberCardResult.Status != ResultStatusEnum.Ok && !errorIsExpected)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte hämta kort") + ": " + cardNumber + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(memberCardResult.Message, "\\t|\\n|\\r", ""));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return memberCardResult;
            }
            this.Close();
            return memberCardResult;
        }

        public MemberCardResult IncreaseAmount(string cardNumber, decimal amount)
        {
            MemberCardResult memberCardResult = new MemberCardResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return memberCardResult;
            }
            try
            {
                // The amount is passed through unchanged; this method does no sign or range
                // checking.
                memberCardResult = this.service.IncreaseCreditOnMemberCard(this.username, this.password, cardNumber, amount);
                var totalNumberOfSales = memberCardResult.MemberCard.TotalNumberOfSales;
                if (memberCardResult.Status != ResultStatusEnum.Ok)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte öka värde på kort") + ": " + cardNumber + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(memberCardResult.Message, "\\t|\\n|\\r", ""));
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return memberCardResult;
            }
            this.Close();
            return memberCardResult;
        }

        public MemberCardResult AddValueCard(string cardno, decimal amount, DateTime validTo)
        {
            MemberCardResult memberCardResult = new MemberCardResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch
            {
                return memberCardResult;
            }
            try
            {
                // A new value card is built with the amount as its credit limit, validTo as its
                // expiry and an empty company name.
                memberCardResult = this.service.AddMemberCard(this.username, this.password, new MemberCardEntry { 
                    MemberNo = cardno,
                    MemberCardType = MemberCardTypeEnum.Value,
                    DateValid = validTo,
                    CreditLimitAmount = amount,
                    Company = ""
                });
                if (memberCardResult.Status != ResultStatusEnum.Ok)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte skapa värdekort") + ": " + cardno + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(memberCardResult.Message, "\\t|\\n|\\r", ""));
            }
            catch
            {

            }
            this.Close();
            return memberCardResult;
        }

        public MemberCardListEntryResult GetUpdatedMemberCardList(DateTime lastUpdate)
        {
            MemberCardListEntryResult cardListEntryResult1 = new MemberCardListEntryResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch
            {
                return cardListEntryResult1;
            }
            try
            {
                // Value cards are fetched first; this result's Status and Message become the base
                // of the returned result.
                cardListEntryResult1 = this.service.GetChangedMemberCardList(this.username, this.password, MemberCardTypeEnum.Value, lastUpdate);
                // Member cards are fetched with the same lastUpdate, so both lists cover the same
                // change window.
                MemberCardListEntryResult cardListEntryResult3 = this.service.GetChangedMemberCardList(this.username, this.password, MemberCardTypeEnum.Member, lastUpdate);
                // Member entries are appended to the value result's list. The status is taken from
                // the member call only when that call is not Ok. If the value call failed and the
                // member call succeeded, the value call's non-Ok status remains. So Ok is returned
                // only when both calls report Ok.
                foreach (MemberCardListEntry memberCard in cardListEntryResult3.MemberCardList)
                    cardListEntryResult1.MemberCardList.Add(memberCard);
                // Without the member cards the list is not whole, and a full sync would delete those customers.
                if (cardListEntryResult3.Status != ResultStatusEnum.Ok)
                    cardListEntryResult1.Status = cardListEntryResult3.Status;
            }
            catch
            {
                // Any exception, including a missing list on either result, forces Error even if
                // part of the list was already merged.
                cardListEntryResult1.Status = ResultStatusEnum.Error;
            }
            this.Close();
            return cardListEntryResult1;
        }

        public MemberCardResult AddMemberCard(MemberCardEntry memberCard)
        {
            MemberCardResult memberCardResult = new MemberCardResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            try
            {
                this.Connect();
            }
            catch
            {
                return memberCardResult;
            }
            try
            {
                // The caller's entry is sent as given; unlike AddValueCard, this method fills in
                // no fields itself.
                memberCardResult = this.service.AddMemberCard(this.username, this.password, memberCard);
                if (memberCardResult.Status != ResultStatusEnum.Ok)
                    ErrorBucket.AddError(Translation.Manager.Tr("Kunde inte skapa kort.") + " " + Translation.Manager.Tr("Felmeddelande") + ": " + Regex.Replace(memberCardResult.Message, "\\t|\\n|\\r", ""));
            }
            catch
            {
            }
            this.Close();
            return memberCardResult;
        }

        public GetWarehouseDataEntryListResult GetWarehouseDataEntryList(WarehouseEntryType entryType)
        {
            GetWarehouseDataEntryListResult dataEntryListResult = new GetWarehouseDataEntryListResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            // This local variable hides the service field, so the calls below use the private
            // channel and leave the shared one alone.
            IIsupos3Service service = null;
            try
            {
                service = this.PrivateConnect();
            }
            catch
            {
                return dataEntryListResult;
            }
            try
            {
                // The enum is sent as its integer value, so the enum's numbering has to match what
                // the service expects.
                dataEntryListResult = service.GetWarehouseDataEntryList(this.username, this.password, (int)entryType);
            }
            catch
            {
            }
            this.PrivateClose(service);
            return dataEntryListResult;
        }

        public Result StoreWarehouseDataEntry(int entryId, WarehouseEntryType entryType, object o, string tag, string userFullName)
        {
            Result result = new Result()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            // As in GetWarehouseDataEntryList, this local hides the field so the private channel
            // is used.
            IIsupos3Service service = null;
            try
            {
                service = this.PrivateConnect();
            }
            catch
            {
                return result;
            }
            try
            {
                // The payload is serialized to bytes first. ToArray copies the whole buffer
                // whatever the stream position, so the position left after writing does not
                // matter.
                MemoryStream memoryStream = CentralServiceIntegration.SerializeToStream(o);
                byte[] array = memoryStream.ToArray();
                memoryStream.Dispose();
                string lockKey = "";
                // An existing entry (entryId above 0) must be locked before it is stored. Entry id
                // 0 creates a new entry with an empty lock key.
                if (entryId > 0)
                {
                    AquireWarehouseDataEntryResult warehouseDataEntry = service.AquireWarehouseDataEntry(this.username, this.password, entryId);
                    if (warehouseDataEntry.Status != ResultStatusEnum.Ok)
                    {
                        result.Status = warehouseDataEntry.Status;
                        // The message names the user and time from the lock result, so the caller
                        // can show who holds the entry.
                        result.Message = string.Format(Translation.Manager.Tr("Posten är låst av {0} ({1})"), warehouseDataEntry.LastChangedBy, warehouseDataEntry.LastChangedTime);
                        return result;
                    }
                    // The lock key from AquireWarehouseDataEntry goes with the store call, which
                    // ties the update to the acquired lock.
                    lockKey = warehouseDataEntry.LockKey;
                }
                result = service.StoreWarehouseDataEntry(this.username, this.password, entryId, lockKey, (int)entryType, array, tag, userFullName);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            this.PrivateClose(service);
            return result;
        }

        public object GetWarehouseDataEntry(int entryId)
        {
            GetWarehouseDataEntryResult warehouseDataEntryResult = new GetWarehouseDataEntryResult()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            IIsupos3Service service = null;
            try
            {
                service = this.PrivateConnect();
            }
            catch
            {
                return warehouseDataEntryResult;
            }
            try
            {
                // The stored bytes come back in Data; they are deserialized only after the channel
                // is closed.
                warehouseDataEntryResult = service.GetWarehouseDataEntry(this.username, this.password, entryId);
            }
            catch
            {
                return null;
            }
            this.PrivateClose(service);
            // Any non-Ok status gives null instead of a partial object.
            if (warehouseDataEntryResult.Status != ResultStatusEnum.Ok)
                return null;
            MemoryStream memoryStream = new MemoryStream(warehouseDataEntryResult.Data);
            // The object type is decided by the serialized bytes and the ExportDataBinder used in
            // DeserializeFromStream.
            object objectType = CentralServiceIntegration.DeserializeFromStream(memoryStream);
            memoryStream.Dispose();
            return objectType;
        }

        public Result DeleteWarehouseDataEntry(int entryId)
        {
            Result result = new Result()
            {
                Status = ResultStatusEnum.Error,
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps")
            };
            IIsupos3Service service = null;
            try
            {
                service = this.PrivateConnect();
            }
            catch
            {
                return result;
            }
            try
            {
                // A delete needs the same lock as an update, so an entry locked by someone else
                // cannot be removed.
                AquireWarehouseDataEntryResult warehouseDataEntry = service.AquireWarehouseDataEntry(this.username, this.password, entryId);
                if (warehouseDataEntry.Status != ResultStatusEnum.Ok)
                {
                    result.Status = warehouseDataEntry.Status;
                    result.Message = string.Format(Translation.Manager.Tr("Posten är låst av {0} ({1})"), warehouseDataEntry.LastChangedBy, warehouseDataEntry.LastChangedTime);
                    return result;
                }
                string lockKey = warehouseDataEntry.LockKey;
                // The key from the acquire step is passed to the delete call.
                result = service.DeleteWarehouseDataEntry(this.username, this.password, entryId, lockKey);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            this.PrivateClose(service);
            return result;
        }

        /// <summary>
        /// Reads the LastChangedTime metadata of the first ParkedReceiptLastUpdateTime entry, not
        /// the DateTime stored in its payload.
        /// </summary>
        public DateTime GetParkedReceiptLastUpdateTime
        {
            get {
                try
                {
                    GetWarehouseDataEntryListResult dataEntryList = this.GetWarehouseDataEntryList(WarehouseEntryType.ParkedReceiptLastUpdateTime);
                    if (dataEntryList.Status == ResultStatusEnum.Ok)
                    {
                        WarehouseDataEntryInfo dataEntryInfo = dataEntryList.WarehouseDataEntryInfoList.FirstOrDefault<WarehouseDataEntryInfo>();
                        if (dataEntryInfo != null)
                            return dataEntryInfo.LastChangedTime;
                    }
                }
                catch (Exception ex)
                {

                    log.Error(ex);
                }
                // Falls back to 1970-01-01 when the list is not Ok, has no entries, or the lookup
                // throws, so callers always get a comparable date.
                return new DateTime(1970, 1, 1);
            }
        }

        /// <summary>
        /// Writes DateTime.Now to the single ParkedReceiptLastUpdateTime entry and tags it with the
        /// short time string. An existing entry goes through the lock-and-store path; when none
        /// exists, id 0 creates one.
        /// </summary>
        public void SetParkedReceiptLastUpdateTime()
        {
            try
            {
                GetWarehouseDataEntryListResult dataEntryList = this.GetWarehouseDataEntryList(WarehouseEntryType.ParkedReceiptLastUpdateTime);
                // Nothing is written when the list call is not Ok, which avoids creating a second
                // entry when the existing one could not be read.
                if (dataEntryList.Status == ResultStatusEnum.Ok)
                {
                    WarehouseDataEntryInfo dataEntryInfo = dataEntryList.WarehouseDataEntryInfoList.FirstOrDefault<WarehouseDataEntryInfo>();
                    if (dataEntryInfo != null)
                        this.StoreWarehouseDataEntry(dataEntryInfo.EntryId, WarehouseEntryType.ParkedReceiptLastUpdateTime, DateTime.Now, DateTime.Now.ToShortTimeString(), "");
                    else
                        this.StoreWarehouseDataEntry(0, WarehouseEntryType.ParkedReceiptLastUpdateTime, DateTime.Now, DateTime.Now.ToShortTimeString(), "");
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public Result Checkin(string identifier)
        {
            Result result = new Result()
            {
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps."),
                Status = ResultStatusEnum.Error
            };
            try
            {
                this.Connect();
            }
            catch
            {
                return result;
            }
            try
            {
                // The timestamp is the till's local DateTime.Now at the moment of the call, not a
                // time assigned by the server.
                result = this.service.RegisterPersonnelEvent(this.username, this.password, identifier, PersonnelEventTypeEnum.Checkin, DateTime.Now);
            }
            catch(Exception ex)
            {
                log.Error(ex);
            }
            this.Close();
            return result;
        }

        public Result Checkout(string identifier)
        {
            Result result = new Result()
            {
                Message = Translation.Manager.Tr("Kan inte ansluta till Apps."),
                Status = ResultStatusEnum.Error
            };
            try
            {
                this.Connect();
            }
            catch
            {
                return result;
            }
            try
            {
                // Same call as Checkin but with the Checkout event type and the local current
                // time.
                result = this.service.RegisterPersonnelEvent(this.username, this.password, identifier, PersonnelEventTypeEnum.Checkout, DateTime.Now);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            this.Close();
            return result;
        }

        /// <summary>
        /// Returns the stream positioned at its end after writing, so a reader must rewind it or
        /// use ToArray.
        /// </summary>
        protected static MemoryStream SerializeToStream(object objectType)
        {
            MemoryStream serializationStream = new MemoryStream();
            new BinaryFormatter().Serialize((Stream)serializationStream, objectType);
            return serializationStream;
        }

        protected static object DeserializeFromStream(MemoryStream stream)
        {
            // The binder is set on the formatter, which asks it to resolve each serialized type
            // name during deserialization.
            BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new DataBackup.BackupManager.ExportDataBinder() };
            // Rewinds first so the method also works on a stream that has just been written.
            stream.Seek(0L, SeekOrigin.Begin);
            return binaryFormatter.Deserialize((Stream)stream);
        }
    }
}
