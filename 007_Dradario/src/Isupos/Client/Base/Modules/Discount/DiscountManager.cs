/*
 * Rebuilds each receipt line's DiscountSum and DiscountInfo from the receipt's list of discount
 * entries. The public RecalculateDiscount overloads take Cashier.ReceiptLockObject and
 * ClearDiscounts removes entries of one type; all three then call UnlockedRecalculation. It zeroes
 * every line and applies the discount kinds in a fixed order: article-set, campaign, article,
 * order (V3), then receipt-wide. The order matters because order and receipt percentages are taken
 * from each line's net sum minus what was already added. Article discount entries also receive a
 * CumulativeDiscount derived from campaign totals.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Article;

namespace Dradario.Isupos.Client.Base.Modules.Discount
{
    
    public class DiscountManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public void RecalculateDiscount()
        {
           
            // Works on whatever receipt Cashier.GetCurrentReceipt() returns at call time.
            RecalculateDiscount( Cashier.GetCurrentReceipt() );
        }

        public void RecalculateDiscount(ReceiptEntry r )
        {
            
            // Holding the shared receipt lock stops the reset-and-rebuild below from interleaving
            // with other code that locks the same object.
            lock (Cashier.ReceiptLockObject)
            {
                UnlockedRecalculation(r);

            }
        }
        public void ClearDiscounts<T>( ReceiptEntry r )
        {
        
            // The `is T` test removes entries whose runtime type is T or derives from it, and the
            // totals are then rebuilt from the entries that remain.
            r.Discount.RemoveAll(x => x is T);
            UnlockedRecalculation( r );

        }

        /// <summary>
        /// Uses r.Articles, r.Discount and r.VirtualArticleList without null checks, so all must be
        /// set.
        /// </summary>
        private void UnlockedRecalculation(ReceiptEntry r)
        {
         
            //Clear discount info on article
            r.Articles.ForEach(e => e.DiscountInfo = new List<DiscountInformation>());

            List<ReceiptArticleEntry> articles = r.Articles;
            // Every step below adds with +=, so this reset is what keeps a second recalculation
            // from doubling the discounts.
            articles.ForEach(x => x.DiscountSum = Decimal.Zero);

            
            foreach (ArticleSetDiscountEntry setDiscount in r.Discount.Where(x => x is ArticleSetDiscountEntry))
            {
                // Each referenced line found on the receipt gets its fixed amount; references with
                // no matching line are skipped.
                foreach (ArticleSetDiscountReferenceEntry refArt in setDiscount.ReferencedArticles)
                {
                    //find article in current receipt


                    ReceiptArticleEntry ra = articles.FirstOrDefault(x => x.ArticleGuid == refArt.ReferenceId);

                    if (ra != null)
                    {
                        ra.DiscountSum += refArt.Discount;
                        ra.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", setDiscount.DiscountType, setDiscount.EntryType), Amount = refArt.Discount });
                    }
                }
            }

            foreach (CampaignDiscountEntry campaignDisc in r.Discount.Where(x => x is CampaignDiscountEntry))
            {
                
                ReceiptArticleEntry targetArt = articles.FirstOrDefault( x => campaignDisc.ArticleRefs.Contains(x.ArticleGuid) );

                // There are three cases. With RefsInfo, each listed line gets its own amount, and
                // this branch adds no DiscountInfo. Otherwise the first line in ArticleRefs takes
                // the whole TotalDiscount. Failing both, the campaign is spread over the lines of
                // a matching virtual article set.
                if ( campaignDisc.RefsInfo != null && campaignDisc.RefsInfo.Count > 0 )
                {
                    foreach (ArticleRefInfo refInfo in campaignDisc.RefsInfo)
                    {
                        ReceiptArticleEntry  rref = articles.FirstOrDefault( x => x.ArticleGuid == refInfo.Ref );
                        if (rref != null)
                        {
                            rref.DiscountSum += refInfo.Amount;
                        }
                    }
                }
                else if ( targetArt != null )
                {
                    targetArt.DiscountSum += campaignDisc.TotalDiscount;

                }
                else
                {
                    ReceiptArticleEntry vArt = r.VirtualArticleList.FirstOrDefault(x => x.ArticleType == ArticleTypeEnum.ArticleSet && campaignDisc.ArticleRefs.Contains(x.ArticleGuid));
                    if (vArt != null)
                    {
                        // The set discount is the one whose Id equals the virtual article's guid.
                        ArticleSetDiscountEntry vAdiscount = (ArticleSetDiscountEntry)r.Discount.Where(x => x.EntryType == DiscountEntryType.ArticleSet && x.Id == vArt.ArticleGuid).FirstOrDefault();

                        if (vAdiscount != null)
                        {
                            decimal newDisc = campaignDisc.TotalDiscount;
                            // Counts the set's lines that are present with non-zero quantity, so
                            // the last of them can take the remainder.
                            int articlesLeft = vAdiscount.ReferencedArticles.Count(s =>
                            {
                                ReceiptArticleEntry line = r.Articles.FirstOrDefault(x => x.ArticleGuid == s.ReferenceId);
                                return line != null && line.Quantity != Decimal.Zero;
                            });

                            foreach (ArticleSetDiscountReferenceEntry refArt in vAdiscount.ReferencedArticles)
                            {
                                ReceiptArticleEntry ra = r.Articles.FirstOrDefault(x => x.ArticleGuid == refArt.ReferenceId);
                                if (ra != null && campaignDisc.TotalDiscount > Decimal.Zero && ra.Quantity != Decimal.Zero)
                                {
                                    if (articlesLeft > 1)
                                    {
                                        // Each line's share is proportional to its net price.
                                        // Example: a set with NetPriceSum 30, a line priced 10 and
                                        // a TotalDiscount of 6 gives 10/30*6 = 2.
                                        decimal disc = Decimal.Divide(ra.NetPrice, Math.Abs(vArt.NetPriceSum)) * campaignDisc.TotalDiscount;
                                        ra.DiscountSum += disc;
                                        ra.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", campaignDisc.DiscountType, campaignDisc.EntryType), Amount = disc });
                                        newDisc -= disc;
        
                                    }
                                    else
                                    {
                                        // A remainder driven below zero by earlier shares is
                                        // clamped to zero.
                                        if (newDisc < Decimal.Zero)
                                        {
                                            newDisc = Decimal.Zero;
                                        }
                                        // The last line takes what is left, so the shares add up
                                        // to TotalDiscount. Example: lines of 10 and 20 with a
                                        // discount of 6 get 2 and 4.
                                        ra.DiscountSum += newDisc;
                                        ra.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", campaignDisc.DiscountType, campaignDisc.EntryType), Amount = newDisc });
                
                                    }

                                    articlesLeft--;
                                }
                            }
                        }
                    }
                }
                
          
            }

            // Maps ArticleNumber to a campaign discount rounded to 2 places; the first line with a
            // given number wins.
            Dictionary<string, decimal> premiumArticles = new Dictionary<string, decimal>();

            foreach( ReceiptArticleEntry art in articles )
            {
                int discs = r.Discount.Count(x => x is CampaignDiscountEntry && x.ArticleRefs.Contains(art.ArticleGuid));
                if( premiumArticles.ContainsKey( art.ArticleNumber ) == false && discs > 0 && art.DiscountSum > 0 )
                {
                    if ( art.NonAccumulative )
                    {
                        // DiscountSum here already includes the set and campaign amounts above.
                        // Example: 6 over 2 campaigns gives 3.00 for non-accumulative lines, and 6
                        // over quantity 4 gives 1.50 otherwise.
                        premiumArticles.Add(art.ArticleNumber, Math.Round( art.DiscountSum / discs, 2) );
                    }
                    else
                    {
                        premiumArticles.Add(art.ArticleNumber, Math.Round(art.DiscountSum / art.Quantity, 2));
                    }
                }
            }


            foreach (DiscountEntry e in r.Discount.Where(x => x is ArticleDiscountEntry))
            {

                // Only the first matching line receives the entry.
                ReceiptArticleEntry a = articles.FirstOrDefault(x => e.ArticleRefs.Contains(x.ArticleGuid ));
                
        

                if (a != null)
                {
                    // Entries for articles without a campaign value keep whatever
                    // CumulativeDiscount they held before.
                    if( premiumArticles.ContainsKey(a.ArticleNumber) )
                    {
                        ((ArticleDiscountEntry)e).CumulativeDiscount = premiumArticles[a.ArticleNumber];

                    }
                    a.DiscountSum += e.TotalDiscount;
                    a.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", e.DiscountType, e.EntryType), Amount = e.TotalDiscount });
                }
            }

            foreach (V3OrderDiscountEntry orderDisc in r.Discount.Where(x => x is V3OrderDiscountEntry))
            {
                // Applies only to lines whose order origin and origin type both match the entry.
                foreach (ReceiptArticleEntry a in articles.Where(a => a.V3OrderOrigin == orderDisc.V3OrderOrigin && a.V3OrderOriginType == orderDisc.V3OrderOriginType))
                {                    
                    // Value is a percent of the line's remaining amount. Example: NetPriceSum 50,
                    // DiscountSum 5 and Value 10 give 4.50.
                    decimal disc = Math.Round((a.NetPriceSum - a.DiscountSum) * ((decimal)orderDisc.Value / (decimal)100), 2);
                    a.DiscountSum += disc;
                    a.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", orderDisc.DiscountType, orderDisc.EntryType), Amount = disc });
                }
            }

            foreach( ReceiptDiscountEntry rde in r.Discount.Where(x => x is ReceiptDiscountEntry ))
            {
                // ReceiptTotalAmount is the undiscounted net total minus every non-receipt entry's
                // TotalDiscount; the sum leaves out other receipt-wide entries.
                decimal previousDiscounts = r.Discount.Where(x => !(x is ReceiptDiscountEntry)).Sum(y => y.TotalDiscount);
                rde.ReceiptTotalAmount = r.TotalNetPriceNoDiscount - previousDiscounts;
                // An amount off is spread over the lines as the share of the total it takes.
                decimal percent = rde.DiscountType == DiscountType.Amount
                    ? (rde.ReceiptTotalAmount == 0 ? 0 : rde.TotalDiscount * 100 / rde.ReceiptTotalAmount)
                    : rde.Value;


                // Example: an amount of 10 on a ReceiptTotalAmount of 200 becomes 5 percent, and a
                // zero total yields 0 rather than dividing by zero.
                foreach (ReceiptArticleEntry a in articles)
                {
                    // Each line is rounded on its own, so the line shares can differ from the
                    // entry's TotalDiscount by a few cents. A later receipt entry works on lines
                    // already reduced by earlier ones.
                    decimal disc = Math.Round((a.NetPriceSum - a.DiscountSum) * (percent / (decimal)100),2);
                    a.DiscountSum += disc;
                    a.DiscountInfo.Add(new DiscountInformation() { Name = string.Format("{0}{1}", rde.DiscountType, rde.EntryType), Amount = disc });
                }
            }


        }
    }
}
