/*
 * Converts a local receipt into an aggregated-order web API object and back, and appends articles
 * to an existing aggregated order. ToAggregatedOrder builds the header, turns the receipt footer
 * into text rows, and maps each receipt article with its discounts and card data. ToRecetiptEntry
 * goes the other way. It looks up the customers, loads each article into the local article store,
 * and rebuilds receipt articles with their discounts and external-order markers. It then adds the
 * receipt-level percent discount and sets the legal text from the first article. The two
 * AddToOrder overloads append articles to an order, first copying discounts from an existing
 * article with the same number when that article inherits discounts.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using FenviFen.AggregatedOrders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using WebAPI = Dradario.Isupos.Client.Base.Data.WebAPI;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    public class AggregatedOrderMapper
    {
        /// <summary>
        /// Used to log a fatal entry when an order article cannot be found among the active local
        /// articles.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Private carrier for an article's card fields; it is serialized to JSON with Newtonsoft
        /// defaults, so its property names become the stored JSON keys that GetArticle later reads
        /// back.
        /// </summary>
        private class CardData
        {
            public string Number { get; set; }
            public Data.Receipt.CardTypeEnum Type { get; set; }
            public string Note { get; set; }
            public decimal Amount { get; set; }
            public DateTime ValidTo { get; set; }

            /// <summary>
            /// Copies the five card fields from a receipt article; it always returns a new
            /// instance, even when every card field is empty.
            /// </summary>
            public static CardData From(Data.Receipt.ReceiptArticleEntry e)
            {
                return new CardData()
                {
                    Number = e.CardNumber,
                    Type = e.CardType,
                    Amount = e.CardAmount,
                    Note = e.CardNote,
                    ValidTo = e.CardValidTo
                };
            }
        }

        /// <summary>
        /// Builds a new aggregated order from a receipt; the order's Guid reuses the receipt's
        /// AggregatedOrderId, so a paused receipt keeps its identity across the round trip through
        /// ToRecetiptEntry.
        /// </summary>
        public static Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder ToAggregatedOrder( Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry receipt )
        {
            WebAPI.AggregatedOrders.AggregatedOrder aggOrder = new WebAPI.AggregatedOrders.AggregatedOrder();
            aggOrder.Guid = receipt.AggregatedOrderId;
            // Records who touched the order as the user's full name, the translated word for the
            // till, and the cashier number.
            aggOrder.LastUpdatedBy = Cashier.DS.CurrentUser.Fullname + " - " + Dradario.Bribera.Translation.Manager.Tr( "Kassa" ) + " " + Legal.CashierNumber;
            // The order leaves here unlocked and Active with no delivery option, whatever state it
            // had before.
            aggOrder.LockedBy = null;
            aggOrder.AggregatedOrderState = AggregatedOrderState.Active;
            aggOrder.CustomerNumber = receipt.Customer?.CustomerNumber;
            aggOrder.ContractCustomerNumber = receipt.ContractCustomer?.CustomerNumber;
            aggOrder.Note = receipt.PauseNote;
            aggOrder.DeliveryOption = FenviFen.Order.DeliveryOption.Unspecified;
            aggOrder.AggregatedOrderTextRows = GetTextRows( receipt );
            aggOrder.AggregatedOrderArticles = GetArticles( receipt );
            // Only receipt-level percent discounts are summed, so two such discounts of 10 and 5
            // give 15; article-level discounts travel on the articles instead.
            aggOrder.PercentDiscount = receipt.Discount.Where( e => e.DiscountType == DiscountType.Percent && e.EntryType == DiscountEntryType.Receipt ).Sum( e => e.Value );
            aggOrder.TableMarker = receipt.TableMarker;

            return aggOrder;
        }

        /// <summary>
        /// Turns the receipt footer into numbered text rows, one per line, starting at RowNum 0.
        /// </summary>
        private static List<WebAPI.AggregatedOrders.AggregatedOrderTextRow> GetTextRows( Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry receipt )
        {
            List<WebAPI.AggregatedOrders.AggregatedOrderTextRow> textRows = new List<WebAPI.AggregatedOrders.AggregatedOrderTextRow>();

            if( !String.IsNullOrWhiteSpace( receipt.ReceiptFooter ) )
            {
                // With StringSplitOptions.None, blank lines stay as rows with empty text, and Trim
                // removes a trailing "\r" from Windows line endings; for example,
                // "Thanks\r\nWelcome" gives row 0 "Thanks" and row 1 "Welcome".
                string[] rows = receipt.ReceiptFooter.Split( new string[] { "\n" }, StringSplitOptions.None );
                if( rows.Count() > 0 )
                {
                    int rowNum = 0;
                    foreach( string row in rows )
                    {
                        textRows.Add( new WebAPI.AggregatedOrders.AggregatedOrderTextRow() { RowNum = rowNum++, RowType = FenviFen.Receipts.TextRowType.Standard, Text = row.Trim() } );
                    }
                }
            }

            return textRows;
        }

        /// <summary>
        /// Maps each receipt article in receipt order, attaching every receipt discount whose
        /// ArticleRefs include that article's guid.
        /// </summary>
        private static List<WebAPI.AggregatedOrders.AggregatedOrderArticle> GetArticles( Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry receipt )
        {
            List<WebAPI.AggregatedOrders.AggregatedOrderArticle> articles = new List<WebAPI.AggregatedOrders.AggregatedOrderArticle>();

            foreach( ReceiptArticleEntry art in receipt.Articles )
            {
                // A discount that lists several articles in ArticleRefs is passed to each of those
                // articles.
                articles.Add( GetArticle( art, receipt )
                    .AddDiscount( receipt.Discount.Where( e => e.ArticleRefs.Contains( art.ArticleGuid ) ) ) );
            }

            return articles;
        }

        /// <summary>
        /// Splits a voucher note on "\r\n" only and skips blank lines, so RowNum stays contiguous;
        /// "A\r\n\r\nB" gives A at 0 and B at 1. The row text is not trimmed.
        /// </summary>
        private static List<WebAPI.AggregatedOrders.AggregatedOrderArticleBongTextRow> GetArticleBongTextRows( string VoucherNote )
        {
            List<WebAPI.AggregatedOrders.AggregatedOrderArticleBongTextRow> textRows = new List<WebAPI.AggregatedOrders.AggregatedOrderArticleBongTextRow>();

            int rowNum = 0;
            string[] rows = Regex.Split( VoucherNote, "\r\n" );
            foreach( string row in rows )
            {
                if(!String.IsNullOrWhiteSpace(row))
                    textRows.Add( new WebAPI.AggregatedOrders.AggregatedOrderArticleBongTextRow() { RowNum = rowNum++, Text = row } );
            }

            return textRows;
        }

        /// <summary>
        /// Same splitting as the voucher note rows, but a null text is treated as empty and gives
        /// no rows.
        /// </summary>
        private static List<WebAPI.AggregatedOrders.AggregatedOrderArticleTextRow> GetArticleTextRows( string VoucherNote )
        {
            List<WebAPI.AggregatedOrders.AggregatedOrderArticleTextRow> textRows = new List<WebAPI.AggregatedOrders.AggregatedOrderArticleTextRow>();

            int rowNum = 0;
            string[] rows = Regex.Split( VoucherNote ?? "", "\r\n" );
            foreach( string row in rows )
            {
                if( !String.IsNullOrWhiteSpace( row ) )
                    textRows.Add( new WebAPI.AggregatedOrders.AggregatedOrderArticleTextRow() { RowNum = rowNum++, Text = row } );
            }

            return textRows;
        }

        /// <summary>
        /// Rebuilds the voucher note by joining the rows in RowNum order with "\r\n"; a null or
        /// empty list gives null, and blank lines dropped when the rows were built are not
        /// restored.
        /// </summary>
        private static string GetVoucerNote( List<WebAPI.AggregatedOrders.AggregatedOrderArticleBongTextRow> bongTextRows )
        {
            if( bongTextRows != null && bongTextRows.Count > 0 )
            {
                var rows = bongTextRows.OrderBy( e => e.RowNum ).Select( e => e.Text );
                return string.Join( "\r\n", rows );
            }
            return null;
        }

        /// <summary>
        /// Maps one receipt article to an order article; the price sent is the unit price including
        /// VAT before any discount, and discounts are attached afterwards by the caller.
        /// </summary>
        private static WebAPI.AggregatedOrders.AggregatedOrderArticle GetArticle( Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry rArt, Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry r )
        {
            // Card data is serialized for every card type. The result is stored as a
            // National_health_card attribute, and ToRecetiptEntry reads it back from there.
            // Changing either side breaks the round trip.
            var cd = CardData.From( rArt );
            string cardObj = cd != null ? JsonConvert.SerializeObject( cd ) : null;

            WebAPI.AggregatedOrders.AggregatedOrderArticle artObj = new Data.WebAPI.AggregatedOrders.AggregatedOrderArticle()
            {
                ArticleDescription = rArt.Description,
                ArticleName = rArt.Name,
                ArticleNumber = rArt.ArticleNumber,
                ArticleType = rArt.ArticleType.Convert(),
                IsArticleSetArticle = rArt.IsArticleSetArticle,
                IsArticleSetPartArticle = rArt.IsArticleSetPartArticle,
                IgnoreSetsAndCampaigns = rArt.IgnoreSetsAndCampaigns,
                IsTakeAway = rArt.IsTakeAway,
                InheritDiscount = rArt.InheritDiscount,
                IsServiceRepair = rArt.IsServiceRepair,
                OrderNumber = GetOrderNumber( rArt ),
                Origin = GetOrderOrigin( rArt ),
                Quantity = rArt.Quantity,
                BongTextRows = GetArticleBongTextRows( rArt.VoucherNote ),
                TextRows = GetArticleTextRows( rArt.Text ),
                VatRate = rArt.Vat,
                UnitAmountInclVatExclDiscount = rArt.NetPrice,
                VoucherPrinted = rArt.VoucherPrinted,
                AggregatedOrderArticleAttributes = cardObj == null ? new List<Data.WebAPI.AggregatedOrders.AggregatedOrderArticleAttribute>() :
                     new List<Data.WebAPI.AggregatedOrders.AggregatedOrderArticleAttribute> {
                        new WebAPI.AggregatedOrders.AggregatedOrderArticleAttribute() { AttrbuteType = FenviFen.Receipts.ReceiptArticleAttributeType.National_health_card, Value = cardObj }
                     }
            };

            return artObj;
        }

        /// <summary>
        /// The order number is the external order id, or null when the article has no order info.
        /// </summary>
        private static string GetOrderNumber( Data.Receipt.ReceiptArticleEntry art )
        {
            return art.OrderInfo?.OrderId;
        }

        /// <summary>
        /// Maps the article's external order type to an order origin; null order info, or a type
        /// with no case here, gives null.
        /// </summary>
        private static OrderOrigin? GetOrderOrigin( Data.Receipt.ReceiptArticleEntry art )
        {
            switch( art.OrderInfo?.OrderType )
            {
                case Data.Receipt.Order.ExternalOrderType.Kiosk: return OrderOrigin.KioskOrder;
                case Data.Receipt.Order.ExternalOrderType.LiquorMenu: return OrderOrigin.LiquorMenu;
                case Data.Receipt.Order.ExternalOrderType.Mobile: return OrderOrigin.MobileApp;
                case Data.Receipt.Order.ExternalOrderType.PreOrder: return OrderOrigin.PreOrder;
                case Data.Receipt.Order.ExternalOrderType.Web: return OrderOrigin.Online;
                case Data.Receipt.Order.ExternalOrderType.ConnectecCashier: return OrderOrigin.Reservation;
                case Data.Receipt.Order.ExternalOrderType.Subscription: return OrderOrigin.Subscription;
                case Data.Receipt.Order.ExternalOrderType.FormMenu: return OrderOrigin.FormMeny;
                default: return null;
            }
        }

        /// <summary>
        /// Rebuilds a receipt from an aggregated order, reloading article master data locally; the
        /// current user becomes the receipt's user.
        /// </summary>
        public static Data.Receipt.ReceiptEntry ToRecetiptEntry( Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders.AggregatedOrder order )
        {
            var customerConnector = CustomerConnectorFactory.GetConnector();
            CustomerEntry customerEntry = null;
            CustomerEntry contractCustomerEntry = null;

            // Customer lookups run only for non-blank numbers, so an order without customers makes
            // no connector calls.
            if( !String.IsNullOrWhiteSpace( order.CustomerNumber ) )
            {
                customerEntry = customerConnector.GetCustomer( order.CustomerNumber );
            }
            if( !String.IsNullOrWhiteSpace( order.ContractCustomerNumber ) )
            {
                contractCustomerEntry = customerConnector.GetContractCustomer( order.ContractCustomerNumber );
            }


            ReceiptEntry receiptEntry =
                new Data.Receipt.ReceiptEntry( Cashier.DS.CurrentUser.Username )
                {
                    AggregatedOrderId = order.Guid,
                    CustomerNumber = order.CustomerNumber ?? "",
                    CustomerName = customerEntry?.Name ?? "", 
                    Customer = customerEntry,
                    ContractCustomer = contractCustomerEntry,
                    PauseNote = order.Note,
                    TableMarker = order.TableMarker
                };

            // The external order references are set up on the receipt first, because the resulting
            // data is passed to each article in GetArticles.
            ExtOrderData extOrderData = receiptEntry.AddExtOrderRefs( order );

            List<Data.Receipt.DiscountEntry> discounts;
            receiptEntry.Articles = GetArticles( order, out discounts, extOrderData );
            // Article-level discounts collected while mapping the articles are added before the
            // receipt-level percent discount.
            receiptEntry.Discount.AddRange( discounts );

            // The percent discount is added after the articles exist, so ReceiptTotalAmount
            // reflects their undiscounted total; 12.5 is named "Rabatt på kvitto 12.5%" and 10 is
            // named "Rabatt på kvitto 10%".
            if( order.PercentDiscount != null && order.PercentDiscount != 0 )
            {
                receiptEntry.Discount.Add( new ReceiptDiscountEntry()
                {
                    DiscountType = DiscountType.Percent,
                    Value = order.PercentDiscount.Value,
                    Name = string.Format( "Rabatt på kvitto {0:0.##}%", order.PercentDiscount.Value ),
                    Note = "",
                    ReceiptTotalAmount = receiptEntry.TotalNetPriceNoDiscount
                } );
            }

            // The receipt's legal text comes from the first article's active master data, or is
            // empty when that article has none.
            var fa = receiptEntry.Articles.FirstOrDefault();
            if( fa != null )
            {
                var article = Cashier.DS.ArticleDatastore.GetActiveArticleEntry( fa.ArticleNumber );
                receiptEntry.Legal = article.ForLegal ?? "";
            }

            // Service repair handling runs only when the AllowServiceRepairVat setting is on and
            // at least one article is of type Service.
            if( Cashier.GetSetting<bool>( "AllowServiceRepairVat", false ) )
            {
                if( receiptEntry.Articles?.Count( e => e.ArticleType == ArticleTypeEnum.Service ) > 0 )
                {
                    receiptEntry.DoServiceRepair();
                }
            }

            return receiptEntry;
        }

        /// <summary>
        /// Converts one order article into a receipt article, returning its discounts separately
        /// through the out parameter; it returns null when the article is not active locally.
        /// </summary>
        private static Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry GetArticle( Data.WebAPI.AggregatedOrders.AggregatedOrderArticle oArt, out List<Dradario.Isupos.Client.Base.Data.Receipt.DiscountEntry> discounts )
        {
            discounts = new List<Dradario.Isupos.Client.Base.Data.Receipt.DiscountEntry>();

            (new SingleArticleSynchronizer()).Load( oArt.ArticleNumber );

            ArticleEntry article = Cashier.DS.ArticleDatastore.GetActiveArticleEntry( oArt.ArticleNumber );
            if( article == null )
            {
                log.FatalFormat( "Article in AggregatedOrder does not exist in local article database or is inactive. ArticleNo: {0}", oArt.ArticleNumber );
                // The caller skips a null result, so this article and its discounts are left out
                // of the receipt.
                return null;
            }

            Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry rArtEntry = new Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry()
            {
                ArticleNumber = oArt.ArticleNumber,
                Barcode = article.Barcode,
                CostPrice = article.CostPrice,
                Description = oArt.ArticleDescription,
                GrossPrice = oArt.UnitAmountInclVatExclDiscount / (1 + (oArt.VatRate / 100)),
                NetPrice = oArt.UnitAmountInclVatExclDiscount,
                Name = oArt.ArticleName,
                Vat = oArt.VatRate,
                Quantity = oArt.Quantity,
                Account = article.AccountNumber,
                GroupName = article.GroupName,
                ReturnedArticle = false,
                Text = String.Join( Environment.NewLine, oArt.TextRows.OrderBy( e => e.RowNum ).Select( e => e.Text ) ),
                ArticleType = oArt.ArticleType.Convert(),
                NonAccumulative = article.NonAccumulative,
                CostCenter = article.CostCenter,
                Project = article.Project,
                InheritDiscount = oArt.InheritDiscount.HasValue ? oArt.InheritDiscount.Value : false,
                IgnoreSetsAndCampaigns = oArt.IgnoreSetsAndCampaigns.HasValue ? oArt.IgnoreSetsAndCampaigns.Value : false,
                VoucherPrinted = oArt.VoucherPrinted.HasValue ? oArt.VoucherPrinted.Value : false,
                VoucherNote = GetVoucerNote( oArt.BongTextRows ),
                ConnectedArticles = article.ConnectedArticles != null ? article.ConnectedArticles : new List<string>(),
                IsServiceRepair = oArt.IsServiceRepair.HasValue ? oArt.IsServiceRepair.Value : false,
                IsArticleSetArticle = oArt.IsArticleSetArticle.HasValue ? oArt.IsArticleSetArticle.Value : false,
                IsArticleSetPartArticle = oArt.IsArticleSetPartArticle.HasValue ? oArt.IsArticleSetPartArticle.Value : false,
                IsTakeAway = oArt.IsTakeAway.HasValue ? oArt.IsTakeAway.Value : false,
            };

            // Reads the card data back from the first National_health_card attribute, if any, and
            // overwrites the card fields only when it deserializes to an object.
            string cardObj = oArt.AggregatedOrderArticleAttributes?.FirstOrDefault( x => x.AttrbuteType == FenviFen.Receipts.ReceiptArticleAttributeType.National_health_card )?.Value;
            var cd = cardObj != null ? JsonConvert.DeserializeObject<CardData>( cardObj ) : null;
            if( cd != null )
            {
                rArtEntry.CardNumber = cd.Number;
                rArtEntry.CardType = cd.Type;
                rArtEntry.CardAmount = cd.Amount;
                rArtEntry.CardNote = cd.Note;
                rArtEntry.CardValidTo = cd.ValidTo;
            }

            // Each order discount becomes an article discount tied to this article's guid and
            // cannot be removed automatically.
            foreach( WebAPI.AggregatedOrders.AggregatedOrderArticleDiscount oDiscount in oArt.AggregatedOrderArticleDiscounts )
            {
                discounts.Add( new Data.Receipt.ArticleDiscountEntry
                {
                    AllowAutoRemove = false,
                    ArticleNumber = rArtEntry.ArticleNumber,
                    ArticleRefs = new List<string>() { rArtEntry.ArticleGuid },
                    DiscountType = oDiscount.DiscountType == FenviFen.Discount.DiscountType.FixedDiscount ? Data.Receipt.DiscountType.Amount : Data.Receipt.DiscountType.Percent,
                    InsuranceDiscount = false,
                    Name = oDiscount.Description != null ? oDiscount.Description : "Rabatt",
                    NonAccumulativeArticle = rArtEntry.NonAccumulative,
                    OrginalAmount = rArtEntry.NetPrice,
                    Quantity = rArtEntry.Quantity,
                    Value = oDiscount.Value
                } );
            }

            return rArtEntry;
        }

        /// <summary>
        /// Rebuilds receipt articles in order and marks where each external order starts and ends.
        /// It does this by comparing each article's order number and origin with those of its
        /// neighbours.
        /// </summary>
        private static List<Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry> GetArticles( Data.WebAPI.AggregatedOrders.AggregatedOrder order, out List<Dradario.Isupos.Client.Base.Data.Receipt.DiscountEntry> discounts, ExtOrderData extOrderData )
        {
            List<Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry> articles = new List<Dradario.Isupos.Client.Base.Data.Receipt.ReceiptArticleEntry>();
            discounts = new List<Dradario.Isupos.Client.Base.Data.Receipt.DiscountEntry>();

            // Both values start as null, so the first article starts a new order only when its
            // number and its origin are both non-null.
            string prevOrderNumber = null;
            OrderOrigin? prevOrderOrigin = null;
            for( int i=0;i < order.AggregatedOrderArticles.Count;i++ )
            {
                var oArt = order.AggregatedOrderArticles[i];

                bool newOrder = false;
                bool orderEnded = false;

                // Start new order if number has changed and orderorigin has changed
                if( oArt.OrderNumber != prevOrderNumber )
                {
                    if( oArt.Origin != prevOrderOrigin )
                    {
                        newOrder = true;
                    }
                }
                // The previous values are updated before the end check, so that check compares the
                // next article with the current one.
                prevOrderNumber = oArt.OrderNumber;
                prevOrderOrigin = oArt.Origin;

                // End order if number has changed and orderorigin has changed
                if( i < order.AggregatedOrderArticles.Count-1 && order.AggregatedOrderArticles[i+1].OrderNumber != prevOrderNumber )
                {
                    if( order.AggregatedOrderArticles[i+1].Origin != prevOrderOrigin )
                    {
                        orderEnded = true;
                    }
                }
                else if( i == order.AggregatedOrderArticles.Count - 1 )
                {
                    if( oArt.Origin != null )
                    {
                        orderEnded = true;
                    }
                }

                List<Dradario.Isupos.Client.Base.Data.Receipt.DiscountEntry> artDiscounts;
                // Articles missing from the local store come back null and are skipped along with
                // their discounts.
                var art = GetArticle( oArt, out artDiscounts );

                if( art != null )
                {
                    art.AddExtOrderRefs( oArt, extOrderData, newOrder, orderEnded );
                    articles.Add( art );
                    // The discount sum adds the raw values of the article discounts to the receipt
                    // percent applied to the line; for example, discount value 5, NetPrice 100, 10
                    // percent and quantity 2 give 5 + 100 × 0.10 × 2 = 25.
                    art.DiscountSum = artDiscounts.Sum( x => x.Value ) + (art.NetPrice * ((order.PercentDiscount ?? 0) / 100) * art.Quantity);
                    discounts.AddRange( artDiscounts );
                }
            }

            return articles;
        }

        /// <summary>
        /// Appends a receipt's articles to an existing order and returns that same order instance;
        /// if either argument is null, the order is returned unchanged.
        /// </summary>
        public static WebAPI.AggregatedOrders.AggregatedOrder AddToOrder( WebAPI.AggregatedOrders.AggregatedOrder order, ReceiptEntry receipt )
        {
            if( order != null && receipt != null )
            {
                var articles = GetArticles( receipt );
                foreach( var art in articles )
                {
                    // Only the first existing article with the same article number is used as the
                    // discount source.
                    var oArt = order.AggregatedOrderArticles.Where( e => e.ArticleNumber == art.ArticleNumber ).FirstOrDefault();
                    // Discounts are copied only when the existing article has discounts, its
                    // InheritDiscount is true, and the incoming article has none of its own.
                    if( ( oArt != null ) && ( oArt.AggregatedOrderArticleDiscounts != null ) && ( oArt.AggregatedOrderArticleDiscounts.Count > 0 ) )
                    {
                        if( oArt.InheritDiscount == true )
                        {
                            if( ( art.AggregatedOrderArticleDiscounts == null ) || ( art.AggregatedOrderArticleDiscounts.Count == 0 ) )
                            {
                                art.InheritDiscount = true;
                                if( art.AggregatedOrderArticleDiscounts == null )
                                    art.AggregatedOrderArticleDiscounts = new List<Data.WebAPI.AggregatedOrders.AggregatedOrderArticleDiscount>();
                                foreach( var d in oArt.AggregatedOrderArticleDiscounts )
                                {
                                    // Each discount is copied into a new object carrying only
                                    // description, category, type and value.
                                    art.AggregatedOrderArticleDiscounts.Add( new Data.WebAPI.AggregatedOrders.AggregatedOrderArticleDiscount
                                        {
                                            Description = d.Description,
                                            DiscountCategory = d.DiscountCategory,
                                            DiscountType = d.DiscountType,
                                            Value = d.Value
                                        } );
                                }
                            }
                        }
                    }
                }
                // Articles are appended, not merged, so the same article number can appear on
                // several rows.
                order.AggregatedOrderArticles.AddRange( articles );
            }
            return order;
        }

        /// <summary>
        /// Same discount inheritance as the receipt overload, but the articles come from another
        /// order and are changed and appended as the same objects, so both orders then share these
        /// article instances.
        /// </summary>
        public static WebAPI.AggregatedOrders.AggregatedOrder AddToOrder( WebAPI.AggregatedOrders.AggregatedOrder order, WebAPI.AggregatedOrders.AggregatedOrder fromOrder )
        {
            if( order != null && fromOrder != null )
            {
                var articles = fromOrder.AggregatedOrderArticles;
                foreach( var art in articles )
                {
                    var oArt = order.AggregatedOrderArticles.Where( e => e.ArticleNumber == art.ArticleNumber ).FirstOrDefault();
                    if( ( oArt != null ) && ( oArt.AggregatedOrderArticleDiscounts != null ) && ( oArt.AggregatedOrderArticleDiscounts.Count > 0 ) )
                    {
                        if( oArt.InheritDiscount == true )
                        {
                            if( ( art.AggregatedOrderArticleDiscounts == null ) || ( art.AggregatedOrderArticleDiscounts.Count == 0 ) )
                            {
                                art.InheritDiscount = true;
                                if( art.AggregatedOrderArticleDiscounts == null )
                                    art.AggregatedOrderArticleDiscounts = new List<Data.WebAPI.AggregatedOrders.AggregatedOrderArticleDiscount>();
                                foreach( var d in oArt.AggregatedOrderArticleDiscounts )
                                {
                                    art.AggregatedOrderArticleDiscounts.Add( new Data.WebAPI.AggregatedOrders.AggregatedOrderArticleDiscount
                                    {
                                        Description = d.Description,
                                        DiscountCategory = d.DiscountCategory,
                                        DiscountType = d.DiscountType,
                                        Value = d.Value
                                    } );
                                }
                            }
                        }
                    }
                }
                // The appended objects still belong to fromOrder's list, so later edits through
                // either order affect both.
                order.AggregatedOrderArticles.AddRange( articles );
            }
            return order;
        }
    }
}
