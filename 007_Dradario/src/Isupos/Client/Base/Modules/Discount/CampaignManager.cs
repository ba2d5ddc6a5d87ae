/*
 * Keeps a local cache of campaigns synced from Central and turns the active ones into campaign
 * discounts on the current receipt. Enable queues two recurring Central tasks: one asks for
 * campaigns changed since its last successful run and fetches each of them, staggered, into the
 * cache through UpdateCampaignData; the other fetches the list of valid ids and drops every cached
 * campaign missing from it. ApplyCampaignsWithDelay restarts a short timer, and when it fires the
 * receipt's article numbers are matched against the affectedArticles lookup so that only a hit
 * starts ApplyCampaigns. ApplyCampaigns clears earlier campaign discounts, selects active
 * campaigns and has EvaluateCampaigns run them in ascending priority, each handler flagging
 * virtual articles IsUsed so later campaigns pass them over. Changes to Campaigns are made under
 * Cashier.ReceiptLockObject, affectedArticles is swapped under listLockObj, and
 * interuptCalculation lets a new run stop one already in progress.
 */
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Campaigns;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen;
using campaign = FenviFen.campaign;
using ArticleTypeEnum = Dradario.Isupos.Client.Base.Data.Article.ArticleTypeEnum;
using FenviFen.WebAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dradario.Isupos.Client.Base.Modules.Discount
{
    /// <summary>
    /// Cached campaign data and the receipt are reached from the timer thread, the Central task
    /// callbacks and direct callers, so the shared members below are guarded by the locks named in
    /// the overview.
    /// </summary>
    public class CampaignManager
    {
        /// <summary>
        /// Keyed by campaign Id; an update replaces the whole entry for that Id rather than merging
        /// fields.
        /// </summary>
        private Dictionary<int, CampaignEntry> Campaigns { get; set; }
        /// <summary>
        /// Guards only the affectedArticles reference and its contents, between the timer handler
        /// reading it and UpdateCampaignData rebuilding it.
        /// </summary>
        private object listLockObj = new object();
        /// <summary>
        /// Volatile so a change made on one thread is seen at once by EvaluateCampaigns running on
        /// another; it is checked only between campaigns, not inside a campaign handler.
        /// </summary>
        private volatile bool interuptCalculation;
        /// <summary>
        /// A non-null value here means the manager is enabled; Enable and Disable test this field
        /// and set both task fields together.
        /// </summary>
        private CentralTask<List<int>> checkForUpdateTask;
        private CentralTask<List<int>> checkForDeletedTask;

        // Timer to start campaign calculation some delay after campaign data is loaded.
        // This is so up coming line actions can be completed before campaignengine uses the CPU.
        System.Timers.Timer campaignTimer;

        /// <summary>
        /// Raised only from the timer path after a hit, on the timer's thread, and even when
        /// ApplyCampaigns returned early because the event id was already seen.
        /// </summary>
        public event EventHandler<EventArgs> CampaignsUpdated;

        /// <summary>
        /// Article numbers of enabled, not yet ended campaigns; an article in several campaigns
        /// appears several times, which only makes the Any lookup slightly longer.
        /// </summary>
        List<string> affectedArticles;

        /// <summary>
        /// The timer is created stopped, so nothing is calculated until ApplyCampaignsWithDelay is
        /// first called.
        /// </summary>
        public CampaignManager()
        {
            campaignTimer = new System.Timers.Timer();
            campaignTimer.Elapsed += new System.Timers.ElapsedEventHandler(campaignTimer_Elapsed);
            // A 10 ms interval means a burst of ApplyCampaignsWithDelay calls closer than 10 ms
            // apart keeps pushing the calculation back until the calls pause.
            campaignTimer.Interval = 10;
            campaignTimer.Stop();

            Campaigns = new Dictionary<int, CampaignEntry>();
            affectedArticles = new List<string>();
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the caller's thread, so it reads the receipt through
        /// Cashier and relies on the locks taken further down.
        /// </summary>
        private void campaignTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default, so stopping here makes each
            // ApplyCampaignsWithDelay call produce one calculation.
            campaignTimer.Stop();
            log.Debug("Campaign timer elapsed");

            try
            {
                // The article numbers are copied into a list before taking listLockObj, so the
                // lock is held only for the lookup.
                var rcpt = Cashier.GetCurrentReceipt();
                var articles = rcpt.Articles.Select(i => i.ArticleNumber).ToList();
                bool hit = false;

                lock (listLockObj)
                {
                    // Recalculation only happens when the receipt holds at least one article from
                    // an enabled campaign that has not ended.
                    hit = affectedArticles.AsQueryable().Any(x => articles.Contains(x));
                }

                // The empty or "no " text completes the log sentence depending on the hit.
                log.DebugFormat("Found {0}affected articles.", hit ? "" : "no ");

                if (hit)
                {
                    // Setting the flag before ApplyCampaigns makes a calculation already running
                    // under the receipt lock stop at its next campaign; this call then resets the
                    // flag once it gets the lock itself.
                    interuptCalculation = true;
                    ApplyCampaigns(rcpt);
                    // The null check avoids raising the event when no handler is attached.
                    if (CampaignsUpdated != null)
                    {
                        log.Debug("Sending signal that Campaign calculation was done.");
                        CampaignsUpdated(this, new EventArgs());
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged and swallowed, and the timer stays stopped until the next
                // ApplyCampaignsWithDelay call.
                log.Error(err);
            }
        }

        /// <summary>
        /// Calling Enable twice queues nothing new, because the first call leaves
        /// checkForUpdateTask set.
        /// </summary>
        public void Enable()
        {
            if (checkForUpdateTask != null)
                return;

            log.Debug("Enabling Campaign manager to sync data with Central.");

            // The first poll asks for changes since a fixed early timestamp, which returns every
            // campaign; after each run OnRecurringAfterExecution rewrites the URI with
            // LastSuccessfullRun so later polls return only campaigns changed since then.
            this.checkForUpdateTask = new CentralTask<List<int>>
            {
                RequestURI = "api/campaign/updated/19700101T000000",
                ExecuteAfter = DateTime.Now.AddSeconds(1),
                IsRecurring = true,
                RecurringInterval = 600,  // 10 minutes
                OnExecution = x => log.Debug("Starting to poll Central for updated campaigns."),
                OnRecurringAfterExecution = x => x.RequestURI = string.Format("api/campaign/updated/{0}", ApiDateTime.ToString(x.LastSuccessfullRun)),
                OnOKAfterExecution = x =>
                {
                    // The result is the list of campaign ids Central reports as changed; an empty
                    // list queues no fetches.
                    var list = (List<int>)x.TaskResult.Result;
                    int i = 0;

                    foreach (int id in list)
                    {
                        log.Debug(String.Format("Need to update data for campaign #{0}.", id));
                        // Each fetch is scheduled 300 ms after the previous one so Central is not
                        // hit at once; for three ids the fetches run about 300, 600 and 900 ms
                        // from now.
                        i += 300;
                        // Each id becomes a one-shot task whose result is stored by
                        // UpdateCampaignData, which also rebuilds the affected article lookup.
                        Cashier.Central.AddTask(new CentralTask<CampaignEntry>
                        {
                            RequestURI = $"api/campaign/{id}",
                            ExecuteAfter = DateTime.Now.AddMilliseconds(i),
                            OnExecution = y => log.Debug($"Getting data for Campaign: {id}"),
                            OnOKAfterExecution = z =>
                            {
                                var entry = (CampaignEntry)z.TaskResult.Result;
                                this.UpdateCampaignData(entry);
                            }
                        });
                    }
                },
                OnRemove = x => log.Debug("Campaign data change poller has been deleted from the working queue.")
            };

            // The changed-campaign poll starts about one second after enabling, well before the
            // deleted-campaign poll scheduled below.
            Cashier.Central.AddTask(checkForUpdateTask);

            /*** Remove campaigns that no longer is used in Central ***/
            this.checkForDeletedTask = new CentralTask<List<int>>
            {
                RequestURI = "api/campaign/list",
                ExecuteAfter = DateTime.Now.AddSeconds(45),
                IsRecurring = true,
                RecurringInterval = 600,  // 10 minutes
                OnExecution = x => log.Debug("Starting to poll Central for list of valid campaigns."),
                OnOKAfterExecution = x =>
                {
                    // The result is the full list of campaign ids still valid in Central.
                    var data = (List<int>)x.TaskResult.Result;

                    // The keys are copied to a list first so DeleteCampaign can remove entries
                    // without breaking the enumeration; for cached ids {1, 2, 5} and a returned
                    // list {1, 5}, only campaign 2 is removed, and an empty list removes every
                    // cached campaign.
                    Campaigns.Keys.ToList().Where(undeleted => !data.Any(current => current == undeleted))
                        .ToList().ForEach(z => DeleteCampaign(z));
                },
                OnRemove = x => log.Debug("Deleted campaigns poller has been deleted from the working queue.")
            };

            Cashier.Central.AddTask(checkForDeletedTask);
        }

        /// <summary>
        /// Does nothing when not enabled; otherwise both pollers are flagged for removal by the
        /// queue and the fields are cleared so Enable can start fresh.
        /// </summary>
        public void Disable()
        {
            if (checkForUpdateTask == null)
                return;

            log.Info("Disabling Campaign manager, will not sync data with Central any more.");

            // The task is not removed directly; DeleteFromQueue asks the Central queue to drop it,
            // after which its OnRemove logs the removal.
            checkForUpdateTask.DeleteFromQueue = true;
            checkForUpdateTask = null;
            checkForDeletedTask.DeleteFromQueue = true;
            checkForDeletedTask = null;
        }

        /// <summary>
        /// Takes the receipt lock so the cache cannot change while ApplyCampaigns is evaluating
        /// under the same lock, then the list lock inside it; that order is the same everywhere
        /// both are held.
        /// </summary>
        private void UpdateCampaignData(CampaignEntry entry)
        {
            lock (Cashier.ReceiptLockObject)
            {
                log.DebugFormat("Updated campaign ´{0}´ with {1} articles.", entry.Name, entry.Articles.Count);
                // An existing Id is overwritten and a new one added, so a campaign fetched twice
                // leaves a single entry.
                if (Campaigns.ContainsKey(entry.Id))
                    Campaigns[entry.Id] = entry;
                else
                    Campaigns.Add(entry.Id, entry);

                // A new list is built rather than clearing the old one, so a reader never sees it
                // half filled.
                lock (listLockObj)
                {
                    // Create lookup list of current campaigns in use
                    affectedArticles = new List<string>();
                    // The list of affected articles is rebuilt from campaigns that are enabled and
                    // not yet ended. It decides whether the timer starts a calculation, and it is only
                    // refreshed when campaign data arrives.
                    Campaigns.Values.Where(x => x.Enabled && x.EndTime > DateTime.Now).ToList().ForEach(i =>
                    {
                        // ..in each campaign there are affected articles, add them.
                        i.Articles.ForEach(f => affectedArticles.Add(f.ArticleNumber));
                    });
                }
            }
        }

        /// <summary>
        /// Removing an id that is not cached has no effect; the affected article lookup is left as
        /// it was.
        /// </summary>
        private void DeleteCampaign(int id)
        {
            log.DebugFormat("Removing campaign ´{0}´ because it has been deleted in Central.", id);
            lock (Cashier.ReceiptLockObject)
            {
                Campaigns.Remove(id);
            }
        }

        // Start the timer so CampaignEngine gets started after a while.
        // This is to give priority to do what user wants first: Scan more articles for instance
        // We know that campaigns do not change that often so no need to keep CampaignEngine busy with recalculations.
        public void ApplyCampaignsWithDelay()
        {
            // Stopping before starting restarts the 10 ms countdown, so the calculation runs 10 ms
            // after the latest call rather than the first.
            campaignTimer.Stop();
            campaignTimer.Start();
        }

        /// <summary>
        /// Search most efficient campaigns
        /// </summary>
        /// <param name="receipt">Receipt to process campaigns for</param>
        /// <param name="extraGroupNamesToCheck">In addition to receipts contract customer (which is always checked if memberonly)</param>
        public void ApplyCampaigns(ReceiptEntry receipt, params string[] extraGroupNamesToCheck)
        {
            // If no receipt event has happened since the last completed calculation the result
            // would be the same, so the whole run is skipped.
            if (Cashier.LastEventGuid == Cashier.LastEventGuidSeenByCampaignEngine)
            {
                log.DebugFormat("Event ID [{0}] has been seen before. Skipping campaign calculation.", Cashier.LastEventGuid ?? "n/a");
                return;
            }

            log.DebugFormat("Waiting to start Campaign engine. Event ID [{0}]", Cashier.LastEventGuid ?? "n/a");

            // Everything that reads or changes the receipt and the campaign cache happens inside
            // this lock.
            lock (Cashier.ReceiptLockObject)
            {
                // An empty receipt, or one whose first article is a returned article, gets no
                // campaigns; returning here also skips the discount clearing, the event id update
                // and the recalculation below.
                if (receipt.Articles.Count == 0 || receipt.Articles[0].ReturnedArticle)
                    return;

                log.Debug("Starting Campaign engine.");

                interuptCalculation = false;
                // Earlier campaign discounts are removed first so each run rebuilds them from
                // scratch instead of adding to them.
                Cashier.DiscountManager.ClearDiscounts<CampaignDiscountEntry>(receipt);
                // Lines flagged IgnoreSetsAndCampaigns never take part; the query is lazy, so each
                // handler re-reads the virtual receipt and sees IsUsed flags set by earlier
                // campaigns in this run.
                var vr = receipt.VirtualReceipt.Where(e => !e.IgnoreSetsAndCampaigns); 
                // A campaign is active when enabled, already started, not yet ended and with a
                // positive priority; a priority of 1 runs before 2 and so claims matching articles
                // first, and a priority of zero or less is never applied.
                var cList = Campaigns.Values.Where(x => x.Enabled
                        && x.StartTime <= DateTime.Now
                        && x.EndTime > DateTime.Now
                        && x.Priority > 0)
                    .OrderBy(y => y.Priority);

                EvaluateCampaigns(receipt, vr, cList, extraGroupNamesToCheck);
            }

            // Reached only when the calculation was not skipped above; the event id is recorded
            // and the receipt totals are recalculated with the new campaign discounts.
            interuptCalculation = false;
            Cashier.LastEventGuidSeenByCampaignEngine = Cashier.LastEventGuid;
            Cashier.DiscountManager.RecalculateDiscount();
        }

        /// <summary>
        /// Runs each campaign in the order given, skipping member-only campaigns that the receipt's
        /// customer does not qualify for, and dispatches the rest by campaign type.
        /// </summary>
        private void EvaluateCampaigns(ReceiptEntry receipt, IEnumerable<VirtualArticleEntry> vr, IEnumerable<CampaignEntry> cList, params string[] extraMemberGroupNames)
        {
            // The contract customer comes from the datastore's current receipt, not from the
            // receipt passed in.
            string contractCustomerCustomerNumber = Cashier.DS?.CurrentReceipt?.ContractCustomer?.CustomerNumber;
            // A receipt counts as anonymous only when both the receipt customer number and the
            // contract customer number are blank.
            bool anonymousReceipt = string.IsNullOrWhiteSpace(receipt.CustomerNumber) && string.IsNullOrWhiteSpace(contractCustomerCustomerNumber);

            List<string> customerGroupToCheck = new List<string>();
            // Add contract customer by default
            if (!string.IsNullOrEmpty(contractCustomerCustomerNumber))
                customerGroupToCheck.Add(contractCustomerCustomerNumber);
            // Add customer on receipt if present
            if (!string.IsNullOrWhiteSpace(receipt?.Customer?.CustomerNumber))
                customerGroupToCheck.Add(receipt?.Customer?.CustomerNumber);
            // add extra customers specified by method call
            customerGroupToCheck.AddRange(extraMemberGroupNames);

            // Handlers run one after another on the same virtual articles, so an article used by
            // an earlier campaign is not offered to a later one.
            foreach (var c in cList)
            {
                // Set by a newer timer-triggered run; this run returns leaving the discounts of
                // the campaigns it already processed in place.
                if (interuptCalculation)
                {
                    log.Debug("Interupting campaign calculation.");
                    return;
                }

                // Handle membership campaigns
                if (c.MemberOnly)
                {
                    // A member-only campaign with no group name is never applied by this code.
                    if (string.IsNullOrWhiteSpace(c.MemberGroupName))
                        continue;   // This is not a common membership, must be done by articles / campaignarticle. Skip this campaign.

                    bool doSkip =  (string.IsNullOrWhiteSpace(c.MemberGroupName) && extraMemberGroupNames.Length == 0) && anonymousReceipt;
                    if (doSkip)
                        continue;

                    // A member campaign applies when any one of three values equals its group
                    // name, e.g. MemberGroupName "GOLD" passes for a receipt customer whose
                    // GroupName is "GOLD", a contract customer number "GOLD", or an extra group
                    // name "GOLD".
                    bool customerMatchesCustomer = receipt.Customer?.GroupName == c.MemberGroupName;
                    bool customerMatchesContractCustomer = contractCustomerCustomerNumber == c.MemberGroupName;
                    bool customerMatchesExtraMemberGroupName = extraMemberGroupNames.Contains(c.MemberGroupName);

                    if (!customerMatchesCustomer && !customerMatchesContractCustomer && !customerMatchesExtraMemberGroupName)
                        continue; // For membership campaigns, carry on only if receipt has appropriate membergroup
                }

                // Any campaign type not listed below is ignored.
                switch (c.Type)
                {
                    case campaign.CampaignType.BuyXGetYNumber:
                        this.BuyXGetYNumber(c, receipt, vr);
                        break;
                    case campaign.CampaignType.BuyXGetYDiscount:
                        this.BuyXGetYDiscount(c, receipt, vr);
                        break;
                    case campaign.CampaignType.BuyXToPriceY:
                        this.BuyXToPriceY(c, receipt, vr);
                        break;
                    case campaign.CampaignType.DiscountPercent:
                        this.DiscountPercent(c, receipt, vr);
                        break;
                    case campaign.CampaignType.SpecialOffer:
                        this.SpecialOffer(c, receipt, vr);
                        break;
                    case campaign.CampaignType.DiscountAmount:
                        this.DiscountAmount(c, receipt, vr);
                        break;
                    default:
                        break;
                }
            }
        }



        #region Check common conditions for activating campaign

        /// <summary>
        /// Sums PriceSumIncVat over all receipt articles, including those already used by earlier
        /// campaigns; articles in this campaign count toward thisCampaignTotal whatever their type,
        /// while other articles count only for the five listed types.
        /// </summary>
        private bool LowerLimitReached(CampaignEntry c, ReceiptEntry r)
        {
            List<string> artsInCampaigns = c.Articles.Select(x => x.ArticleNumber).ToList();

            decimal thisCampaignTotal = r.Articles.AsQueryable()
                .Where(x => artsInCampaigns.Contains(x.ArticleNumber))
                .Sum(x => x.PriceSumIncVat);

            decimal otherCampaignTotal = r.Articles.AsQueryable()
                .Where(x => !artsInCampaigns.Contains(x.ArticleNumber) && (
                        x.ArticleType == ArticleTypeEnum.Goods
                        || x.ArticleType == ArticleTypeEnum.Prepay
                        || x.ArticleType == ArticleTypeEnum.CashRefundSlip
                        || x.ArticleType == ArticleTypeEnum.Undefined
                        || x.ArticleType == ArticleTypeEnum.ValueCard
                    )
                )
                .Sum(x => x.PriceSumIncVat);

            /****
             When a campaign has a lower limit this campaign should only be applied if:
             without option 'Total lowerlimit includes this campaign' The sum with ONLY the articles NOT included in the campaign (in the receipt) exceeds the limit
             OR
             option 'Total lowerlimit includes this campaign' The sum with ALL the articles (in the receipt) exceeds the limit
             ***/
            if (c.ThresholdTotalIncludeThis)
            {
                // With threshold 500, campaign articles at 200 and other articles at 350: when the
                // campaign counts itself, 550 reaches the limit; otherwise 350 does not and the
                // campaign is skipped.
                if ((otherCampaignTotal + thisCampaignTotal) >= c.ThresholdTotal)
                    return true;
            }
            else if (otherCampaignTotal >= c.ThresholdTotal)
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// This campaign:
        /// Give XXX number of articles that are packed as one article.
        /// Customer get XXX number articles (= one pack as one article) for free. 
        /// E.g. buy 2,  get 1 article for free. Where these may be mixed articles within the campaign.
        /// </summary>
        private void BuyXGetYNumber(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Gives the cheapest qualifying articles free: one discount per complete group of
            // ValueX unused campaign articles, each discount worth ValueY free items.
            log.Debug("Validating BuyXGetYNumber campaign " + c.Name + ".");

            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }

            List<DiscountQueueArticle> qa = new List<DiscountQueueArticle>();

            // One queue entry per unused virtual article matching a campaign article; the price is
            // the datastore NetPrice, not the price on the receipt line.
            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    var art = Cashier.DS.ArticleDatastore.GetArticleEntry(c_article.ArticleNumber);

                    qa.Add(new DiscountQueueArticle
                    {
                        ArticleNumber = r_article.ArticleNumber,
                        Price = art.NetPrice,
                        Reference = r_article.ArticleGuid,
                        BookedArticle = r_article
                    });
                }
            }
            // Cheapest first, so both the groups and the free items are taken from the low end of
            // the price range.
            qa = qa.OrderBy(x => x.Price).ToList();

            // Only complete groups count and the quotient is truncated: 7 qualifying articles with
            // ValueX 3 give 2.33, which becomes 2 discounts; a ValueX of zero makes the decimal
            // division throw.
            int totalDiscounts = decimal.ToInt32(qa.Count / c.ValueX);
            log.DebugFormat("Affected campaign discounts: {0}", totalDiscounts);
            for (int discountCounter = 0; discountCounter < totalDiscounts; ++discountCounter)
            {
                var articleRefText = new List<string>();
                var refsInfo = new List<ArticleRefInfo>();
                decimal discountSum = new decimal();
                // Free items are taken consecutively from the queue, so across all groups the
                // cheapest totalDiscounts × ValueY entries are given free; with ValueX 3, ValueY 1
                // and sorted prices 10, 12, 15, 20, 25, 30, 40, the two discounts are 10 and 12.
                int start = decimal.ToInt32(discountCounter * c.ValueY);
                for (int i = start; i < start + c.ValueY; ++i)
                {
                    // The bound check stops when ValueY reaches past the end of the queue, so the
                    // discount covers only the entries that exist.
                    if (i < qa.Count)
                    {
                        articleRefText.Add(qa[i].Reference);
                        discountSum += qa[i].Price;
                        refsInfo.Add(new ArticleRefInfo() { Amount = qa[i].Price, Ref = qa[i].Reference });
                    }
                }

                // A single discount entry per group lists every free article, with RefsInfo
                // keeping each article's own share of the value.
                var totalDiscount = new CampaignDiscountEntry()
                {
                    ArticleRefs = articleRefText,
                    RefsInfo = refsInfo,
                    DiscountType = DiscountType.ReceiptArticle,
                    Name = c.ReceiptText,
                    Value = discountSum
                };

                // Mark praticipating articles as used, so they will not be used on a second run.
                // Int division should be safe.
                int baseIndex = discountCounter * decimal.ToInt32(c.ValueX);
                // The ValueX entries of this group are flagged used; in the example above indexes
                // 0 to 2 and 3 to 5 are flagged, leaving the 40 free for later campaigns.
                for (int i = baseIndex; i < baseIndex + (int)c.ValueX; ++i)
                {
                    log.Debug($"{i} - {baseIndex} - {c.ValueX} - {c.ValueY}");
                    qa[i].BookedArticle.IsUsed = true;
                }

                // The discount is added after the group's articles are flagged, one entry per
                // complete group.
                r.Discount.Add(totalDiscount);
            }

            log.Debug("Completed BuyXGetYNumber campaign " + c.Name + ".");
        }


        /// <summary>
        /// This campaign:
        /// Customer by ones and gets a discounted price oat the chepasest of the articles
        /// E.g. buy 3 pizza and deliver 2 chepest pizza.
        /// where pizza, bready, drink may be included in the campaign,
        /// </summary>
        private void BuyXGetYDiscount(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Groups ValueX unused campaign articles, cheapest first, and takes ValueY off each
            // group, spreading the amount over the group's rows from the cheapest up.
            log.Debug("Validating BuyXGetYDiscount campaign " + c.Name + ".");

            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }

            List<DiscountQueueArticle> qa = new List<DiscountQueueArticle>();

            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    var art = Cashier.DS.ArticleDatastore.GetArticleEntry(c_article.ArticleNumber);

                    qa.Add(new DiscountQueueArticle
                    {
                        ArticleNumber = r_article.ArticleNumber,
                        Price = art.NetPrice,
                        Reference = r_article.ArticleGuid,
                        BookedArticle = r_article
                    });
                }
            }
            qa = qa.OrderBy(x => x.Price).ToList();

            int totalDiscounts = decimal.ToInt32(qa.Count / c.ValueX);
            log.DebugFormat("Affected campaign discounts: {0}", totalDiscounts);
            for (int discountCounter = 0; discountCounter < totalDiscounts; ++discountCounter)
            {
                int start = decimal.ToInt32(c.ValueX) * discountCounter;
                decimal replaceLookupSum = new decimal();
                for (int i = 0; i < decimal.ToInt32(c.ValueX); ++i)
                {
                    replaceLookupSum += qa[start + i].Price;
                }

                // A group whose summed price is below ValueY is skipped entirely, and its articles
                // stay unused for later campaigns.
                decimal discountSum = replaceLookupSum - c.ValueY;

                if (discountSum < 0)
                    continue;

                // A new id is made for each group, and every discount row of that group shares it.
                string discountRef = Guid.NewGuid().ToString();  // Each campaign will have same discount guid
                // ValueX 3 and ValueY 50 with prices 20, 30 and 40: the first row gets 20, the
                // second the remaining 30, and the third none.
                decimal discountToAllocate = c.ValueY;
                for (int i = 0; i < decimal.ToInt32(c.ValueX); ++i)
                {
                    if (discountToAllocate > 0)
                    {
                        var totalDiscount = new CampaignDiscountEntry()
                        {
                            ArticleRefs = new List<string>() { qa[start + i].Reference },
                            DiscountType = DiscountType.ReceiptArticle,
                            Name = c.ReceiptText,
                            Id = discountRef
                        };
                        // if (discountToAllocate > qa[start + i].Price) then use whole price as discount and go on to next.
                        // if (dicountToAllocate <= qa[start + i].Price) then use whats left as discount on this row.
                        if (discountToAllocate > qa[start + i].Price)
                        {
                            totalDiscount.Value = qa[start + i].Price;
                            discountToAllocate -= qa[start + i].Price;
                        }
                        else
                        {
                            totalDiscount.Value = discountToAllocate;
                            discountToAllocate = 0;
                        }

                        r.Discount.Add(totalDiscount);
                    }

                    // Every row of a discounted group is flagged used, including rows that
                    // received no part of the discount.
                    qa[start + i].BookedArticle.IsUsed = true;
                }
            }

            log.Debug("Completed BuyXGetYDiscount campaign " + c.Name + ".");
        }


        /// <summary>
        /// This campaign:
        /// Customer by ones and gets a discounted price oat the chepasest of the articles
        /// E.g. buy 3 chimkens, they cost 100,- each customer only pays 200,- for the three.
        /// where chimkens, bready, drink may be included in the campaign,
        /// </summary>
        private void BuyXToPriceY(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Groups ValueX unused campaign articles, cheapest first, and discounts each group so
            // that together they cost ValueY, spreading the difference over the group's rows from
            // the cheapest up.
            log.Debug("Validating BuyXToPriceY campaign " + c.Name + ".");
            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }

            // Logs each virtual receipt line with its quantity and used flag before the queue is
            // built.
            foreach (var r_article in vr)
            {
                log.Debug(string.Format(" < {0} - {1} - {2} : {3}", r_article.ArticleNumber, r_article.ArticleGuid, r_article.Quantity, r_article.IsUsed));
            }
            List<DiscountQueueArticle> qa = new List<DiscountQueueArticle>();

            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    var art = Cashier.DS.ArticleDatastore.GetArticleEntry(c_article.ArticleNumber);

                    qa.Add(new DiscountQueueArticle
                    {
                        ArticleNumber = r_article.ArticleNumber,
                        Price = art.NetPrice,
                        Reference = r_article.ArticleGuid,
                        BookedArticle = r_article
                    });
                }
            }
            qa = qa.OrderBy(x => x.Price).ToList();

            // Ensure integer devision no matter how campaign inputs are
            int totalDiscounts = decimal.ToInt32(qa.Count / c.ValueX);
            log.DebugFormat("Affected campaign discounts: {0}", totalDiscounts);
            for (int discountCounter = 0; discountCounter < totalDiscounts; ++discountCounter)
            {
                int start = decimal.ToInt32(c.ValueX) * discountCounter;
                decimal replaceLookupSum = new decimal();
                for (int i = 0; i < decimal.ToInt32(c.ValueX); ++i)
                {
                    replaceLookupSum += qa[start + i].Price;
                }

                // The discount is the group total minus the target price; three articles at 100
                // with ValueY 200 give 300 − 200 = 100.
                decimal discountSum = replaceLookupSum - c.ValueY;

                // A group already cheaper than ValueY gets no discount and its articles stay
                // unused for later campaigns.
                if (discountSum < 0)
                    continue;

                string discountRef = Guid.NewGuid().ToString();  // Each campaign will have same discount guid
                // Unlike BuyXGetYDiscount, the amount spread is the computed difference; in the
                // example the cheapest row absorbs all 100 and the other two rows get nothing.
                decimal discountToAllocate = discountSum;
                for (int i = 0; i < decimal.ToInt32(c.ValueX); ++i)
                {
                    if (discountToAllocate > 0)
                    {
                        var totalDiscount = new CampaignDiscountEntry()
                        {
                            ArticleRefs = new List<string>() { qa[start + i].Reference },
                            DiscountType = DiscountType.ReceiptArticle,
                            Name = c.ReceiptText,
                            Id = discountRef
                        };
                        // if (discountToAllocate > qa[start + i].Price) then use whole price as discount and go on to next.
                        // if (dicountToAllocate <= qa[start + i].Price) then use whats left as discount on this row.
                        if (discountToAllocate > qa[start + i].Price)
                        {
                            totalDiscount.Value = qa[start + i].Price;
                            discountToAllocate -= qa[start + i].Price;
                        }
                        else
                        {
                            totalDiscount.Value = discountToAllocate;
                            discountToAllocate = 0;
                        }

                        r.Discount.Add(totalDiscount);
                    }

                    // All rows of the group are flagged used whether or not they received part of
                    // the discount.
                    qa[start + i].BookedArticle.IsUsed = true;
                }
            }

            log.Debug("Completed BuyXToPriceY campaign " + c.Name + ".");
        }


        /// <summary>
        /// This campaign:
        /// Give x% discount on tagged articles
        /// </summary>
        private void DiscountPercent(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Gives each unused matching line a percentage off the datastore NetPrice, taking the
            // campaign-wide Value when ValueGlobal is set and the article's own Value otherwise.
            log.Debug("Validating DiscountPercent campaign " + c.Name + ".");

            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }
            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    var art = Cashier.DS.ArticleDatastore.GetArticleEntry(c_article.ArticleNumber);
                    // The same choice of campaign-wide or per-article value is made in
                    // SpecialOffer and DiscountAmount.
                    decimal calculatedPercentage = c.ValueGlobal ? c.Value : c_article.Value;

                    // Covers the whole line and is rounded to two decimals: NetPrice 79.90 at 25 %
                    // with quantity 2 gives 79.90 × 0.25 × 2 = 39.95.
                    var totalDiscount = new CampaignDiscountEntry()
                    {
                        ArticleRefs = new List<string>() { r_article.ArticleGuid },
                        DiscountType = DiscountType.ReceiptArticle,
                        Value = Math.Round(art.NetPrice * (calculatedPercentage / 100) * r_article.Quantity, 2), // Total discount per orderline
                    };

                    if (!string.IsNullOrWhiteSpace(r_article?.Name))
                    {
                        // ReceiptText is used as a format string with the article name as {0} and
                        // the percentage as {1}.
                        totalDiscount.Name = string.Format(c.ReceiptText, r_article.Name, calculatedPercentage);
                    }
                    else
                    {
                        //To ensure old joyn campaigns work
                        totalDiscount.Name = c.ReceiptText;
                    }

                    r.Discount.Add(totalDiscount);
                    // Each line is discounted by at most one campaign, since later campaigns
                    // filter on IsUsed.
                    r_article.IsUsed = true;
                }
            }

            log.Debug("Completed DiscountPercent campaign " + c.Name + ".");
        }

        /// <summary>
        /// This campaign:
        /// Give price "overwrite"/special offer on tagged articles
        /// </summary>
        private void SpecialOffer(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Sets a fixed campaign price per unit by discounting the difference between the
            // line's own NetPrice and the campaign price.
            log.Debug("Validating SpecialOffer campaign " + c.Name + ".");

            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }
            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    decimal calculatedPrice = c.ValueGlobal ? c.Value : c_article.Value;
                    // Uses the virtual article's NetPrice rather than the datastore price;
                    // NetPrice 49.90, offer 39.90 and quantity 3 give (49.90 − 39.90) × 3 = 30.00.
                    var totalDiscount = new CampaignDiscountEntry()
                    {
                        ArticleRefs = new List<string>() { r_article.ArticleGuid },
                        DiscountType = DiscountType.ReceiptArticle,
                        Value = Math.Round((r_article.NetPrice - calculatedPrice) * r_article.Quantity, 2) // Total discount per orderline
                    };

                    if (!string.IsNullOrWhiteSpace(r_article?.Name))
                    {
                        // The name is formatted with the article name as {0} and the offer price
                        // as {1}.
                        totalDiscount.Name = string.Format(c.ReceiptText, r_article.Name, calculatedPrice);
                    }
                    else
                    {
                        //To ensure old joyn campaigns works
                        totalDiscount.Name = c.ReceiptText;
                    }
                    r.Discount.Add(totalDiscount);
                    r_article.IsUsed = true;
                }
            }

            log.Debug("Completed SpecialOffer campaign " + c.Name + ".");
        }

        /// <summary>
        /// This campaign:
        /// Give discount on "per article" basis
        /// </summary>
        private void DiscountAmount(CampaignEntry c, ReceiptEntry r, IEnumerable<VirtualArticleEntry> vr)
        {
            // Takes a fixed amount off each unit on every unused matching line.
            log.Debug("Validating DiscountAmount campaign " + c.Name + ".");

            if (!LowerLimitReached(c, r))
            {
                log.Debug("Purchase amount limit not reached, therefor not applying this campaign.");
                return;
            }
            foreach (var c_article in c.Articles)
            {
                foreach (var r_article in vr.Where(x => x.ArticleNumber == c_article.ArticleNumber && !x.IsUsed))
                {
                    decimal calculatedAmount = c.ValueGlobal ? c.Value : c_article.Value;

                    // The amount is multiplied by the quantity without rounding, e.g. 5 off with
                    // quantity 4 gives 20.
                    var totalDiscount = new CampaignDiscountEntry()
                    {
                        ArticleRefs = new List<string>() { r_article.ArticleGuid },
                        DiscountType = DiscountType.ReceiptArticle,
                        Value = calculatedAmount * r_article.Quantity // Total discount per orderline
                    };

                    if (!string.IsNullOrWhiteSpace(r_article?.Name))
                    {
                        // The name is formatted with the article name as {0} and the per-unit
                        // amount as {1}.
                        totalDiscount.Name = string.Format(c.ReceiptText, r_article.Name, calculatedAmount);
                    }
                    else
                    {
                        //To ensure old joyn campaigns work
                        totalDiscount.Name = c.ReceiptText;
                    }

                    r.Discount.Add(totalDiscount);
                    // Flagging the line keeps any later campaign in this run from discounting it
                    // again.
                    r_article.IsUsed = true;
                }
            }

            log.Debug("Completed DiscountAmount campaign " + c.Name + ".");
        }



        /// <summary>
        /// One static logger shared by all instances, named after the declaring type found through
        /// reflection.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
