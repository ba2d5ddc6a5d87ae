/*
 * Keeps a local table of article sets, keyed by set article number, and applies it to the current
 * receipt. The constructor loads the table from a compressed JSON cache file. Enable then starts
 * two recurring Central tasks. One fetches sets changed since the last run through LoadArticleSet.
 * The other fetches every set number so CleanUp can drop sets removed from Central. Each change
 * rewrites the cache under a shared lock. ValidateSet and HandleSet decide how a scanned set
 * reaches the receipt, and ApplyCalculatedSets matches receipt articles against sets to add set
 * discounts.
 */
using Translation = Dradario.Bribera.Translation;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.Article;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dradario.Isupos.CentralAPI;
using System.IO.Compression;
using System.Text;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using FenviFen.WebAPI;
using Dradario.Bribera.Translation;
using ArticleTypeEnum = Dradario.Isupos.Client.Base.Data.Article.ArticleTypeEnum;
using Util = Dradario.Isupos.CentralAPI.Util;

namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
	/// <summary>
	/// Owns the article-set table and the Central tasks that keep it current; ArticleEntry's VAT
	/// lookup for sets is routed here from the constructor.
	/// </summary>
	public class ArticleSetManager
	{
		/// <summary>
		/// Relative path, appended to Cashier.CommonAppDataPath, of the gzip-compressed JSON cache
		/// holding the set table and both sync timestamps.
		/// </summary>
		protected const string CACHE_FILENAME = "/cache/aset.dat";
		/// <summary>
		/// Seconds between full cleanup runs: 172800 / 3600 = 48 hours.
		/// </summary>
		protected const int CLEANUP_INTERVAL = 172800;

		/// <summary>
		/// Set definitions keyed by the set's article number; replaced wholesale when the cache
		/// loads, then mutated only inside the davyJonesLocker lock.
		/// </summary>
		private Dictionary<string, ArticleSet> ArticleSetData { get; set; }
		/// <summary>
		/// Both task fields stay null until the task is queued, so Enable skips a task that already
		/// runs and retries one that failed to queue.
		/// </summary>
		private CentralTask<List<string>> checkForUpdateTask;
		private CentralTask<List<string>> cleanUpTask;
		/// <summary>
		/// Lock object that serializes writes to ArticleSetData and the cache file that follows
		/// each write.
		/// </summary>
		private object davyJonesLocker = new object();

		/// <summary>
		/// The epoch default makes the first update poll request every set changed since 1970,
		/// which is the full list.
		/// </summary>
		private DateTime lastUpdated = new DateTime(1970, 1, 1);
		private DateTime lastCleanup = DateTime.Now.AddSeconds(CLEANUP_INTERVAL);

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


		/// <summary>
		/// Builds an empty table, then tries to replace it from the cache file. Any read,
		/// decompress or parse failure keeps the empty table and resets lastUpdated, so the next
		/// poll refetches everything.
		/// </summary>
		public ArticleSetManager()
		{
			ArticleSetData = new Dictionary<string, ArticleSet>();
			if (File.Exists(Cashier.CommonAppDataPath + CACHE_FILENAME))
			{
				try
				{
					CacheData cacheData = Util.ToObjet<CacheData>(this.DecompressString(File.ReadAllBytes(Cashier.CommonAppDataPath + CACHE_FILENAME)));
					lastUpdated = cacheData.LastUpdatedTime;
					// The next cleanup is due 48 hours after the stored one.
					lastCleanup = cacheData.LastCleanUp.AddSeconds(CLEANUP_INTERVAL);
					ArticleSetData = cacheData.Data;
				}
				catch (Exception)
				{
					lastUpdated = new DateTime(1970, 1, 1);
					log.Error("Unable to load ArticleSet cache. A new one will be created.");
				}
			}

			// Routes ArticleEntry's set-VAT lookup to GetArticleSetVat so VAT for a set comes from
			// its parts.
			ArticleEntry.ResolveArticleSetVat = GetArticleSetVat;
		}

		/// <summary>
		/// Returns true when the caller may add the article itself. Non-set articles always pass. A
		/// set with any part of type SET is refused. PrintSetPrice sets pass only if every part
		/// article exists and is active and the member-group rules allow them. Other sets are
		/// expanded into ordinary articles here, and false is returned so the set line is not
		/// added.
		/// </summary>
		public bool ValidateSet(ArticleEntry article)
		{
			bool retVal = false;
			if (article.ArticleType == ArticleTypeEnum.ArticleSet)
			{
				if (ArticleSetData.ContainsKey(article.ArticleNumber))
				{
					foreach (var item in ArticleSetData[article.ArticleNumber].ArticleSetParts)
					{
						if (item.Type == ArticleSetPartType.SET)
						{
							MessageBox.Show(
                                Translation.Manager.Tr("Det här artikel-setet innehålleren eller flera artiklar som är produktmodeller, och kan därför inte läggas till som artikel.") + "\n\n" + 
                                Translation.Manager.Tr("Respektive artikel måste läggas till för sig."),
                                Translation.Manager.Tr("Artikel-set kan inte läggas till"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Hand
							);
							return false;
						}
					}
				}


				// PrintSetPrice sets stay as one receipt line, with their parts stored as hidden
				// set parts by HandleSet.
				if (UseHiddenSetParts(article.ArticleNumber))
				{
					if (ArticleSetData.ContainsKey(article.ArticleNumber))
					{

						// Starts as true and is cleared by any missing or inactive article, so one
						// bad alternative in any part rejects the whole set.
						retVal = true;

						// check so they all exist
						foreach (var setPart in ArticleSetData[article.ArticleNumber].ArticleSetParts)
						{
							foreach (var artNum in setPart.ArticleNumbers)
							{
								var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
								if (artEntry == null || !artEntry.Active)
								{
									retVal = false;
								}
							}
						}

						if (!retVal)
						{
							MessageBox.Show(
                                Translation.Manager.Tr("Det här artikel-setet innehåller artiklar som inte är aktiva, och kan därför inte användas.") + "\n\n" +
                                Translation.Manager.Tr("Kontrollera alla artiklar i setet och se till att de aktiva."),
                                Translation.Manager.Tr("Artikel-set ej tillgänglig"),
								MessageBoxButtons.OK,
								MessageBoxIcon.Hand
							);
						}
						else
						{
							if (ArticleSetData[article.ArticleNumber].MemberOnly)
							{
								if (!string.IsNullOrWhiteSpace(ArticleSetData[article.ArticleNumber].MemberGroupName))
								{
									// Looks for a set part already on the receipt whose non-empty
									// member group differs from this set's group. A receipt may
									// hold member-only sets of one group only.
									ReceiptSetPartEntry setPart = Cashier.DS.CurrentReceipt.SetParts.Where(e => (!e.MemberGroupName.Equals("")) && (e.MemberGroupName != ArticleSetData[article.ArticleNumber].MemberGroupName)).FirstOrDefault();
									if (setPart != null)
									{
										MessageBox.Show(
											string.Format(
												Translation.Manager.Tr("Detta artikel-set kan inte läggas till på kvittot.") + "\n" +
												Translation.Manager.Tr("Det finns redan artikel-set på kvittot som kräver att kunden tillhör gruppen") + " {0}.",
												 setPart.MemberGroupName)
											,
                                            Translation.Manager.Tr("Artikel-set ej tillgänglig"),
											MessageBoxButtons.OK,
											MessageBoxIcon.Hand
										); ;

										retVal = false;
									}
								}

								if (retVal)
								{
									// Setting CustomerRequired is the last step, so a member-only
									// set forces the cashier to attach a customer.
									Cashier.DS.CurrentReceipt.CustomerRequired = true;
								}
							}
						}

					}
					else
					{
						MessageBox.Show(
                            Translation.Manager.Tr("Det här artikel-setet är inte tillgänglig.") + "\n\n" +
                            Translation.Manager.Tr("Kontrollera att du har kontakt med Apps, och att setet är korrekt konfigurerat i Apps."),
                            Translation.Manager.Tr("Artikel-set ej tillgänglig"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand
						);
					}
				}
				else
				{
					// Without PrintSetPrice, a known set is expanded: each part adds its first
					// active alternative at the part's quantity through the normal add path. An
					// unknown set adds nothing; both outcomes return false.
					if (ArticleSetData.ContainsKey(article.ArticleNumber))
					{
						// we want to add it normal way ..

						// check so they all exist
						foreach (var setPart in ArticleSetData[article.ArticleNumber].ArticleSetParts)
						{
							// we are only interested in the first ArticleNumber in each set part
							foreach (var artNum in setPart.ArticleNumbers)
							{
								var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
								if (artEntry != null && artEntry.Active)
								{
									AddNormalArticle(artNum, (decimal)setPart.Quantity, artEntry.NetPrice);
									break;
								}
							}
						}

						// The customer display shows the set as one unit priced at the sum of part
						// prices, not the prices of the articles just added.
						var total = ArticleSetData[article.ArticleNumber].ArticleSetParts.Sum(e => e.Price);
						Cashier.LCD.ShowArticle(
							article.Name,
							decimal.One,
							total,
							total,
							Cashier.DS.CurrentReceipt.TotalNetPriceDisplay
						);
					}
					retVal = false;
				}
			}
			else
			{
				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Runs after a set line is created. It flags the receipt line as a set with PrintSetPrice,
		/// then records hidden set parts that reference the line's ArticleGuid. Parts of type SET
		/// and set numbers not in the table are skipped; isReturn does not change the outcome.
		/// </summary>
		public void HandleSet(ArticleEntry article, ReceiptArticleEntry rArt, bool isReturn)
		{
			if (article.ArticleType == ArticleTypeEnum.ArticleSet)
			{
				rArt.ArticleSetPrintOption = ArticleSetReceiptPrintOption.PrintSetPrice;
                rArt.IsArticleSetArticle = true;

                // On a missing key, FirstOrDefault yields a default pair whose Value is null,
                // which the next line catches.
                var set = ArticleSetData.Where(x => x.Key == article.ArticleNumber).FirstOrDefault().Value;
                if (set == null) return;
                
                // The group name is stored on each hidden part only for member-only sets;
                // ValidateSet's group conflict check reads it back from the receipt.
                string memberGroupName = set.MemberOnly ? set.MemberGroupName : "";

				foreach (var setPart in set.ArticleSetParts.Where(x => x.Type == ArticleSetPartType.Article))
				{
					decimal price = setPart.Price;
					decimal qua = setPart.Quantity;


                    // Every alternative found in the datastore gets its own hidden part, each
                    // carrying the part's full quantity and price.
                    foreach (var artNum in setPart.ArticleNumbers)
					{
						var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
						if (artEntry != null)
						{
							AddHiddenSetParts(rArt.ArticleGuid, artEntry.ArticleNumber, artEntry.Name, qua, price, artEntry.Vat, memberGroupName);
						}
					}
				}
			}
		}

		private void AddNormalArticle(string artNum, decimal quantity, decimal unitPrice)
		{
			// Goes through the cashier's normal add routine with the given quantity and a null
			// third argument; unitPrice is not passed on.
			Cashier.AddArticleToCurrentReceipt(artNum, quantity, null);
		}

		private void AddHiddenSetParts(string artRef, string artNum, string artName, decimal quantity, decimal priceIncVat, decimal vatRate, string memberGroupName)
		{
			Cashier.DS.CurrentReceipt.SetParts.Add(new ReceiptSetPartEntry()
			{
				ArticleGuidReference = artRef,
				ArticleName = artName,
				ArticleNumber = artNum,
				PriceIncVat = priceIncVat,
				Quantity = quantity,
				VatRate = vatRate,
				MemberGroupName = memberGroupName
			});

		}

		/// <summary>
		/// True only when the set is known and its print option is PrintSetPrice; unknown sets give
		/// false.
		/// </summary>
		private bool UseHiddenSetParts(string artNum)
		{
			bool sendAllAsArticles = false;
			if (ArticleSetData.ContainsKey(artNum))
			{
				sendAllAsArticles = ArticleSetData[artNum].PricePrintOption == ArticleSetReceiptPrintOption.PrintSetPrice;
			}
			return sendAllAsArticles;
		}

		/// <summary>
		/// Starts the change poller and the cleanup poller; either one may fail to queue if Central
		/// is not yet initialized.
		/// </summary>
		public void Enable()
		{
			this.StartUpdater();
			this.StartCleaner();
		}

		/// <summary>
		/// Queues a recurring task that asks Central every 600 seconds for the numbers of sets
		/// changed since a timestamp, then loads each one separately.
		/// </summary>
		private void StartUpdater()
		{
			if (checkForUpdateTask != null)
			{
				return;
			}

			// check for new article sets every 10 minutes
			checkForUpdateTask = new CentralTask<List<string>>()
			{
				RequestURI = string.Format("api/article/set/updated/{0}", ApiDateTime.ToString(lastUpdated)),
				ExecuteAfter = DateTime.Now.AddSeconds(0),
				IsRecurring = true,
				RecurringInterval = 600,

				OnExecution = x =>
				{
					log.Debug("Starting to load a list of all updated ArticleSet in Central.");
				},

				OnRecurringAfterExecution = x =>
				{
					// After each run the request is rewritten with the last successful run time,
					// so the next poll asks only for newer changes. lastUpdated follows it and is
					// saved with the next cache write.
					x.RequestURI = string.Format("api/article/set/updated/{0}", ApiDateTime.ToString(x.LastSuccessfullRun));
					lastUpdated = x.LastSuccessfullRun;
				},

				OnOKAfterExecution = x =>
				{
					((List<string>)x.TaskResult.Result).ForEach(e =>
					{
						this.LoadArticleSet(e);
					});
				},

				OnErrorAfterExecution = x =>
				{
					log.Error("Unable to load data from Central.");
				},

				OnRemove = x =>
				{
					log.Debug("ArticleSet data change poller has been deleted from the working queue.");
				}
			};

			// Waits once for the Central connection; if it is still null, AddTask throws and the
			// task is dropped so a later Enable can retry.
			if (Cashier.Central == null)
			{
				Thread.Sleep(1000);
			}

			try
			{
				Cashier.Central.AddTask(checkForUpdateTask);
			}
			catch (Exception exc)
			{
				checkForUpdateTask = null;
				log.Fatal("Unable to start ArticleSet updater. Central connection has not been initialized.", exc);
			}
		}

		/// <summary>
		/// Queues a recurring task that requests the full set list (the epoch timestamp) every 48
		/// hours, starting at lastCleanup, and removes locally cached sets that Central no longer
		/// returns.
		/// </summary>
		private void StartCleaner()
		{
			if (cleanUpTask != null)
			{
				return;
			}
			cleanUpTask = new CentralTask<List<string>>()
			{
				RequestURI = "api/article/set/updated/19700101T000000",
				ExecuteAfter = lastCleanup,
				IsRecurring = true,
				RecurringInterval = CLEANUP_INTERVAL, // Once per 48 hours

				OnExecution = x =>
				{
					log.Debug("Starting to load a list of all ArticleSet in Central to detect any deleted sets.");
				},

				OnRecurringAfterExecution = x =>
				{
					// Only the in-memory time is updated here; it reaches disk with the next cache
					// write.
					lastCleanup = x.LastSuccessfullRun;
				},

				OnOKAfterExecution = x =>
				{
					List<string> data = (List<string>)x.TaskResult.Result;
					this.CleanUp(data);
				},

				OnErrorAfterExecution = x =>
				{
					log.Error("Unable to load data from Central.");
				},

				OnRemove = x =>
				{
					log.Debug("ArticleSet data cleanup poller has been deleted from the working queue.");
				}

			};

			// If Central is still not initialized the task is dropped so a later Enable can retry.
			try
			{
				Cashier.Central.AddTask(cleanUpTask);
			}
			catch (Exception exc)
			{
				cleanUpTask = null;
				log.Fatal("Unable to start ArticleSet cleaner. Central connection has not been initialized.", exc);
			}
		}

		/// <summary>
		/// Marks each queued task for deletion and clears its field, so a later Enable queues fresh
		/// tasks.
		/// </summary>
		public void Disable()
		{
			if (checkForUpdateTask != null)
			{
				log.Info("Disabling ArticleSet manager, will not sync data with Central any more.");
				checkForUpdateTask.DeleteFromQueue = true;
				checkForUpdateTask = null;
			}

			if (cleanUpTask != null)
			{
				log.Info("Disabling ArticleSet cleanup poller.");
				cleanUpTask.DeleteFromQueue = true;
				cleanUpTask = null;
			}
		}

		/// <summary>
		/// Queues a one-shot fetch of one set; on success the set is inserted or replaced and the
		/// cache is rewritten. Unlike the pollers, this call is not wrapped in a try, so a failing
		/// AddTask reaches the caller.
		/// </summary>
		public void LoadArticleSet(string articleNumber)
		{
			var task = new CentralTask<ArticleSet>()
			{

				RequestURI = string.Format("api/article/set/{0}", articleNumber),
				ExecuteAfter = DateTime.Now.AddSeconds(0),
				IsRecurring = false,
				OnOKAfterExecution = x =>
				{
					var set = (ArticleSet)x.TaskResult.Result;
					log.DebugFormat("ArticleSet {0} successfully updates from Central.", articleNumber);
					this.AddSetToDataStore(set);
				},
				OnErrorAfterExecution = x =>
				{
					log.ErrorFormat("Unable to load ArticleSet {0} from Central.", articleNumber);
				}
			};

			Cashier.Central.AddTask(task);
		}

		/// <summary>
		/// Inserts or replaces the set under the lock. The cache is rewritten even when the
		/// dictionary update throws.
		/// </summary>
		private void AddSetToDataStore(ArticleSet set)
		{

			lock (davyJonesLocker)
			{
				try
				{
					if (ArticleSetData.ContainsKey(set.ArticleNumber))
					{
						ArticleSetData[set.ArticleNumber] = set;
					}
					else
					{
						ArticleSetData.Add(set.ArticleNumber, set);
					}
				}
				catch (Exception exc)
				{
					log.Error(exc);
				}

				this.UpdateCache();
			}
		}

		/// <summary>
		/// Writes the table and both timestamps as JSON, compressed by CompressString. Callers hold
		/// the lock, so the dictionary cannot change during serialization; a failed write is only
		/// logged.
		/// </summary>
		private void UpdateCache()
		{
			CacheData cache = new CacheData()
			{
				Data = this.ArticleSetData,
				LastUpdatedTime = this.lastUpdated,
				LastCleanUp = lastCleanup
			};

			try
			{
				File.WriteAllBytes(Cashier.CommonAppDataPath + CACHE_FILENAME, this.CompressString(Dradario.Isupos.CentralAPI.Util.ToJson(cache)));
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Removes every cached key missing from Central's full list, then rewrites the cache; for
		/// example, local {A,B,C} against server {A,C} removes B.
		/// </summary>
		private void CleanUp(List<string> data)
		{
			lock (davyJonesLocker)
			{
				try
				{
					// ToList materializes the keys to remove before any Remove call, so the
					// dictionary is not changed while Except enumerates it.
					ArticleSetData.Keys.Except(data).ToList().ForEach(e =>
					{
						log.DebugFormat("ArticleSet {0} has been removed from Central. Removing it from local cache.", e);
						this.ArticleSetData.Remove(e);
					});
					this.UpdateCache();
				}
				catch (Exception exc)
				{
					log.Error(exc);
				}
			}
		}

		/// <summary>
		/// Recomputes set discounts for the current receipt from scratch. Empty receipts and
		/// receipts whose first line is a return are left alone. Sets with CalculateEnabled are
		/// tried largest TotalArticles first, so larger sets claim units before smaller ones, and
		/// each set is applied again as long as free units still match.
		/// </summary>
		public void ApplyCalculatedSets()
		{
			ReceiptEntry receipt = Cashier.GetCurrentReceipt();

			if (receipt.Articles.Count == 0) return;

			if (receipt.Articles[0].ReturnedArticle) return;

			// Previous set discounts and part flags are cleared first, so each call rebuilds the
			// discounts and flags from the current lines.
			receipt.Discount.RemoveAll(x => x is ArticleSetDiscountEntry);
			receipt.Articles.Where(x => x.IsArticleSetPartArticle).ToList().ForEach(x => x.IsArticleSetPartArticle = false);
			List<ArticlePartInfo> tArticles = GetReceiptArticleList(receipt);

			// The set's own article must exist, be stored (DatastoreId >= 1) and be active before
			// it can match.
			foreach (var s in ArticleSetData.Values.Where(e => e.CalculateEnabled).OrderByDescending(x => x.TotalArticles))
			{
				ArticleEntry a = Cashier.DS.ArticleDatastore.GetArticleEntry(s.ArticleNumber);

				if (a != null && a.DatastoreId >= 1 && a.Active)
				{
					log.DebugFormat("Validating ArticleSet {0}.", a.Name);
					bool valid = true;
					while (valid)
					{
						// A fresh entry is built on every pass; on the failing pass it is
						// discarded together with any references IsArticleSetValid added to it.
						ArticleSetDiscountEntry asde = new ArticleSetDiscountEntry()
						{
							ArticleNumber = a.ArticleNumber,
						};
						asde.DiscountType = DiscountType.ARTICLESET;
						asde.Name = a.Name;
						asde.PriceIncVat = s.ArticleSetParts.Sum(e => e.TotalPrice);

                        // update article in datastore

                        var tmpArtEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(a.ArticleNumber);
                        if (tmpArtEntry != null && tmpArtEntry.DatastoreId > 0 && tmpArtEntry.ArticleType == ArticleTypeEnum.ArticleSet)
                        {
                            var totalPrice = s.ArticleSetParts.Sum(e => e.TotalPrice);
                            // Keeps the set article's stored net and gross price equal to the sum
                            // of its parts' TotalPrice.
                            tmpArtEntry.NetPrice = totalPrice;
                            tmpArtEntry.GrossPrice = totalPrice;
                        }

						valid = IsArticleSetValid(s, tArticles, asde);

						if (valid)
						{
							log.DebugFormat("ArticleSet {0} is used.", a.Name);
							receipt.Discount.Add(asde);
							// Lines whose units took part in the match are flagged as set part
							// lines.
							foreach (var x in asde.ReferencedArticles)
							{
								var artList = receipt.Articles.Where(e => e.ArticleGuid == x.ReferenceId).ToList();
								if(artList != null)
                                    artList.ForEach(e => e.IsArticleSetPartArticle = true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Expands receipt lines into one entry per whole unit, skipping lines marked
		/// IgnoreSetsAndCampaigns. A quantity of 2.5 gives 2 entries and 0.5 gives none, so
		/// fractional quantities never complete a set.
		/// </summary>
		private System.Collections.Generic.List<ArticlePartInfo> GetReceiptArticleList(ReceiptEntry receipt)
		{
			List<ArticlePartInfo> tArticles = new List<ArticlePartInfo>();

			foreach (ReceiptArticleEntry a in receipt.Articles.Where(e => e.IgnoreSetsAndCampaigns == false).ToList())
			{
				for (int i = 0; i < Math.Floor(a.Quantity); i++)
				{
					tArticles.Add(new ArticlePartInfo(a));
				}
			}

			return tArticles;
		}

		/// <summary>
		/// Tries to claim enough free units for every part of the set, recording a discount
		/// reference for each. On full success the claimed units are marked Used. Reservations are
		/// always released, so units from a failed attempt stay free for later sets.
		/// </summary>
		private bool IsArticleSetValid(
            ArticleSet set,
            List<ArticlePartInfo> parts,
			ArticleSetDiscountEntry discountEntry)
		{
            // quick test if this is customer dependent set but no customer is specified
            if (set.MemberOnly && string.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.CustomerNumber))
            {
                return false;
            }

            // test for members only sets
            if (set.MemberOnly && !string.IsNullOrWhiteSpace(set.MemberGroupName) && !string.IsNullOrWhiteSpace(Cashier.DS.CurrentReceipt.CustomerNumber))
            {
                var member = Cashier.DS.CurrentReceipt.Customer;
                if (member == null || member.GroupName != set.MemberGroupName)
                {
                    return false;
                }
            }


			// Each part needs Quantity units; the first part that cannot be filled stops all
			// further matching.
			bool valid = true;
			var tmPartList = new List<ArticlePartInfo>();
			foreach (var part in set.ArticleSetParts )
			{
				for (int i = 0;i < part.Quantity && valid != false; i++)
				{
					var ap = GetArticleReference(part.ArticleNumbers, parts);
					if (ap == null)
					{
						valid = false;
					}
					else {
						//Lägg en till referenceId om allt är ok
						discountEntry.ReferencedArticles.Add(new ArticleSetDiscountReferenceEntry()
						{
							ReferenceId = ap.ArticleGuid,
							Discount = ap.OrginalPrice - part.Price,
							articleNumber = ap.ArticleNumber
						});

						tmPartList.Add(ap);
					}
				}
				if (!valid)
					break;
			}

			if (valid)
			{
				// Only a complete match consumes units; Used units are skipped by every later
				// GetArticleReference call in this pass.
				tmPartList.Where(e => e.Reserved == true).ToList().ForEach(e => e.Used = true);
			}
            tmPartList.Where(e => e.Reserved == true).ToList().ForEach(e => e.Reserved = false);
			tmPartList = null;
			return valid;
		}

		/// <summary>
		/// Returns the first free unit (neither Used nor Reserved) among the part's alternatives,
		/// checked in list order. It reserves that unit and sets OrginalPrice from the datastore's
		/// net price. Returns null when no alternative has a free unit.
		/// </summary>
		private ArticlePartInfo GetArticleReference(List<string> artsInPart, List<ArticlePartInfo> parts)
		{
			ArticlePartInfo aRef = null;
			foreach (var art in artsInPart)
			{
				var artRef = parts.Where(e => e.ArticleNumber == art && e.Used == false && e.Reserved == false).FirstOrDefault();

				if (artRef != null)
				{
					artRef.OrginalPrice = Cashier.DS.ArticleDatastore.GetArticleEntry(artRef.ArticleNumber).NetPrice;
					artRef.Reserved = true;
					aRef = artRef;
					break;
				}
			}
			return aRef;
		}

		#region CompressString
		/// <summary>
		/// Output layout: a 4-byte BitConverter length of the uncompressed UTF-8 bytes, followed by
		/// the gzip data. DecompressString reads the prefix to size its buffer; for example, 1000
		/// bytes of JSON store 1000 in the first four bytes.
		/// </summary>
		private byte[] CompressString(string text)
		{
			byte[] buffer = Encoding.UTF8.GetBytes(text);
			var memoryStream = new MemoryStream();
			// The memory stream is left open because disposing the gzip stream flushes the last
			// compressed bytes, and those bytes are still read back afterwards.
			using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
			{
				gZipStream.Write(buffer, 0, buffer.Length);
			}

			memoryStream.Position = 0;

			byte[] compressedData = new byte[memoryStream.Length];
			memoryStream.Read(compressedData, 0, compressedData.Length);

			var gZipBuffer = new byte[compressedData.Length + 4];
			System.Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
			System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
			return gZipBuffer;
		}

		/// <summary>
		/// Reverses CompressString: reads the length prefix, decompresses the remaining bytes and
		/// decodes them as UTF-8.
		/// </summary>
		private string DecompressString(byte[] gZipBuffer)
		{
			using (var memoryStream = new MemoryStream())
			{
				int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
				memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

				byte[] buffer = new byte[dataLength];

				memoryStream.Position = 0;
				using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
				{
					int offset = 0;
					int read;
					// Read may return fewer bytes than asked, so the loop continues until the
					// buffer is full or the stream ends.
					while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
					{
						offset += read;
					}
				}

				return Encoding.UTF8.GetString(buffer);
			}
		}
		#endregion

		#region Enable Sets to be found by the POS scan func

		/// <summary>
		/// Lets a set be found by searching for any article inside it. It returns true when an
		/// existing part article's lower-cased name, number, barcode or product model contains
		/// filterText. filterText is not lowered here, so any upper-case letters in it never match.
		/// </summary>
		public bool MatchSetParts(string filterText, ArticleEntry article)
		{
			if (article.ArticleType != ArticleTypeEnum.ArticleSet || !ArticleSetData.ContainsKey(article.ArticleNumber))
			{
				return false;
			}

			foreach (var artSetPart in ArticleSetData[article.ArticleNumber].ArticleSetParts)
			{
				foreach (var artNum in artSetPart.ArticleNumbers)
				{
					var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
					if (artEntry != null)
					{
						if (artEntry.Name.ToLower().Contains(filterText)
						|| artEntry.ArticleNumber.ToLower().Contains(filterText)
						|| artEntry.Barcode.ToLower().Contains(filterText)
						|| artEntry.ProductModel.ToLower().Contains(filterText))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		#endregion

		#region Article info functions

		/// <summary>
		/// Builds display rows for a set. A single-article part gives one row with its quantity and
		/// total price. A part with alternatives gives one priceless row per alternative, then a
		/// blank row carrying the part's total. Parts with no numbers add no rows.
		/// </summary>
		public List<ArticleInfoViewData> GetArticleInfoViewData(string articleNumber)
		{
			List<ArticleInfoViewData> retList = new List<ArticleInfoViewData>();
			if (ArticleSetData.ContainsKey(articleNumber))
			{
				ArticleSetData[articleNumber].ArticleSetParts.ForEach(artSet =>
				{
					if (artSet.ArticleNumbers.Count == 1) // one article
					{
						var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artSet.ArticleNumbers.First());                       
						if (artEntry != null)
						{
							retList.Add(new ArticleInfoViewData()
							{
								ArticleNumber = artEntry.ArticleNumber,
								Name = artEntry.Name,
								Quantity = artSet.Quantity.ToString("0.##"),
                                TotalPrice = artSet.TotalPrice.ToString("C")
                            });
						}
					}
					else if (artSet.ArticleNumbers.Count > 1) // one article, but many article numbers
					{
						foreach (var artNum in artSet.ArticleNumbers)
						{
							var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
							if (artEntry != null)
							{
								retList.Add(new ArticleInfoViewData()
								{
									ArticleNumber = artEntry.ArticleNumber,
									Name = artEntry.Name,
									Quantity = artSet.Quantity.ToString("0.##"),
									TotalPrice = string.Empty
								});
							}
						}
						retList.Add(new ArticleInfoViewData()
						{
							ArticleNumber = string.Empty,
							Name = string.Empty,
							Quantity = string.Empty,
							TotalPrice = artSet.TotalPrice.ToString("C")
						});
					}
				});
			}
			return retList;
		}

		/// <summary>
		/// Returns the VAT rate shared by every part article found in the datastore, for example
		/// "25" for 25 and 25. Mixed rates, no articles found or an unknown set give "n/a".
		/// </summary>
		public string GetArticleSetVat(string articleNumber)
		{
			// -1 means no rate seen yet; -2 marks mixed rates and stays set, since no real rate
			// equals it.
			decimal o = decimal.MinusOne;
			if (ArticleSetData.ContainsKey(articleNumber))
			{
				foreach (var artSet in ArticleSetData[articleNumber].ArticleSetParts)
				{
					if (artSet.ArticleNumbers.Count > 0)
					{

						foreach (var artNum in artSet.ArticleNumbers)
						{
							var artEntry = Cashier.DS.ArticleDatastore.GetArticleEntry(artNum);
							if (artEntry != null)
							{
								if (o == decimal.MinusOne)
								{
									o = artEntry.Vat;
								}
								else
								{
									if (o != artEntry.Vat)
									{
										o = -2;
									}
								}
							}
						}
					}
				}
				return o >= 0 ? string.Format("{0:0.##}", o) : "n/a";
			}
			else
			{
				return "n/a";

			}
		}

		#endregion
	}
}
