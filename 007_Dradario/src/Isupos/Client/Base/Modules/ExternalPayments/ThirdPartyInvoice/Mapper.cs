/*
 * Converts a completed third-party invoice draft into the payload for the central system, either
 * an Invoice for the queued sender or an OrderEntry. Both paths share one shape. A blank
 * CustomerId or an unknown customer yields null. Otherwise the customer is looked up through the
 * connector (as a contract customer for Coop central stores), and its address fields are copied
 * with null replaced by empty strings. Each draft line is then matched against the local article
 * datastore: text rows pass through with only their text, and priced rows take quantity and price
 * from the draft but VAT and unit from the datastore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Order;
using Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices;
using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;


using FenviFen.Cashier;
using FenviFen.Order;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice
{
    public class Mapper
    {

        /// <summary>
        /// Generate an Apps.Models.Invoice from our own reviever's object models
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Invoice ToAppsInvoice(ThirdPartyInvoiceEntry data)
        {
            var connector = CustomerConnectorFactory.GetConnector();
            // A blank customer id means no invoice; Manager.SyncToHub then queues nothing.
            if (string.IsNullOrWhiteSpace(data.CustomerId))
            {
                return null;
            }
            //Lookup the customerid
            CustomerEntry member = null;
            // Coop central stores resolve the id as a contract customer; every other store type
            // uses a plain customer lookup.
            if (Cashier.CentralStoreType == StoreTypeEnum.Coop)
            {
                member = connector.GetContractCustomer(data.CustomerId);
            }
            else
            {
                member = connector.GetCustomer(data.CustomerId);
            }

            // A customer with an empty customer number counts as not found, so no invoice is
            // built.
            if (member == null || member?.CustomerNumber == "")
            {
                return null;
            }
            // Address fields come from the customer record, with a missing address or missing
            // values turned into empty strings; MemberNo keeps the id as entered in the draft
            // rather than the looked-up number.
            var invoice = new Invoice
            {
                Type = InvoiceType.Invoice,
                State = InvoiceState.Created,

                MemberNo = data.CustomerId,
                CustomerName = member.Name,

                InvoiceAddressAddress1 = member.Address?.AddressLine1 ?? "",
                InvoiceAddressAddress2 = member.Address?.AddressLine2 ?? "",
                InvoiceAddressCity = member.Address?.City ?? "",
                InvoiceAddressCountry = member.Address?.Country ?? "",
                InvoiceAddressEmail = member.Address?.Email ?? "",
                InvoiceAddressFax = member.Address?.Fax ?? "",
                InvoiceAddressMobile = member.Address?.Cellphone ?? "",
                InvoiceAddressName = member.Name ?? (!string.IsNullOrWhiteSpace(member.Address?.Attention) ? (string.IsNullOrWhiteSpace(member.Name) ? "" : " ") : member.Address?.Attention) ?? "",
                InvoiceAddressPostCode = member.Address?.Zip ?? "",
                InvoiceAddressTelephone1 = member.Address?.Phone1 ?? "",
                InvoiceAddressTelephone2 = member.Address?.Phone2 ?? "",
                DeliverySameAsInvoice = true,

                Articles = GetArticles(data.Articles)
            };

            return invoice;
        }

        /// <summary>
        /// Builds invoice lines in draft order. Example: a draft with a text row, a known article
        /// and an unknown article number yields two lines, because rows the datastore cannot find
        /// are skipped.
        /// </summary>
        private static List<InvoiceArticle> GetArticles(ICollection<ThirdPartyInvoiceArticleEntry> data)
        {
            var articles = new List<InvoiceArticle>();
            foreach (var art in data)
            {
                // Text rows carry only their text (empty if none) and skip the article lookup, so
                // no number, quantity or price is copied.
                if (art.IsTextRow)
                {
                    articles.Add(new InvoiceArticle()
                    {
                        ArticleName = art.ArticleText ?? "",
                        IsTextRow = true,
                    });
                    continue;
                }
                var current = Cashier.DS.ArticleDatastore.GetArticleEntry(art.ArticleNumber);
                if (current != null)
                {
                    // The name falls back to the datastore name when the draft has no text;
                    // quantity and unit price come from the draft, while VAT, unit and stock flag
                    // come from the datastore entry.
                    articles.Add(new InvoiceArticle
                    {
                        ArticleName = art.ArticleText ?? current.Name,
                        ArticleNumber = current.ArticleNumber,
                        Quantity = art.Quantity,
                        RetailPrice = art.UnitPrice,
                        Vat = current.Vat,

                        IsStockArticle = current.Stocked,
                        IsTextRow = false,
                        Unit = current.Unit
                    });
                }
            }

            return articles;
        }



        /// <summary>
        /// Generate an Dradario.Isupos.Client.Base.Data.Order.OrderEntry from our own reviever's object models
        /// IsUpOs CLOUD
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static OrderEntry ToAppsOrder(ThirdPartyInvoiceEntry data)
        {
            // Same customer checks as ToAppsInvoice; a null result stops Manager.SyncToHub from
            // starting the order thread.
            var connector = CustomerConnectorFactory.GetConnector();
            if (string.IsNullOrWhiteSpace(data.CustomerId))
            {
                return null;
            }
            //Lookup the customerid
            CustomerEntry member = null;
            if (Cashier.CentralStoreType == StoreTypeEnum.Coop)
            {
                member = connector.GetContractCustomer(data.CustomerId);
            }
            else
            {
                member = connector.GetCustomer(data.CustomerId);
            }

            if (member == null || member?.CustomerNumber == "")
            {
                return null;
            }
            // Mirrors the invoice mapping with order field names and the ExternalOrder type, but
            // sets no delivery flag or state.
            var order = new OrderEntry
            {
                Type = OrderType.ExternalOrder,
                MemberNo = data.CustomerId,
                CustomerName = member.Name,

                AddressAddress1 = member.Address?.AddressLine1 ?? "",
                AddressAddress2 = member.Address?.AddressLine2 ?? "",
                AddressCity = member.Address?.City ?? "",
                AddressCountry = member.Address?.Country ?? "",
                AddressEmail = member.Address?.Email ?? "",
                AddressFax = member.Address?.Fax ?? "",
                AddressMobile = member.Address?.Cellphone ?? "",
                AddressName = member.Name ?? (!string.IsNullOrWhiteSpace(member.Address?.Attention) ? (string.IsNullOrWhiteSpace(member.Name) ? "" : " ") : member.Address?.Attention) ?? "",
                AddressPostCode = member.Address?.Zip ?? "",
                AddressTelephone1 = member.Address?.Phone1 ?? "",
                AddressTelephone2 = member.Address?.Phone2 ?? "",

                Articles = GetOrderArticles(data.Articles)
            };

            return order;
        }

        /// <summary>
        /// Map each ThirdPartyInvoiceArticleEntry to an OrderArticleEntry, matching articles
        /// with their counter part in the ArticleDatastore.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static List<OrderArticleEntry> GetOrderArticles(IEnumerable<ThirdPartyInvoiceArticleEntry> data)
        {
            // Build OrderArticle and return
            return data.Select(MapOrderArticle).ToList();
        }

        /// <summary>
        /// Returns null for an article number the datastore does not know; GetOrderArticles keeps
        /// that null in its list, whereas GetArticles leaves such rows out.
        /// </summary>
        private static OrderArticleEntry MapOrderArticle(ThirdPartyInvoiceArticleEntry art)
        {
            // Text rows map to a named text line with no article lookup.
            if (art.IsTextRow)
            {
                return new OrderArticleEntry()
                {
                    ArticleName = art.ArticleText ?? "",
                    IsTextRow = true,
                };
            }

            //Get ArticleEntry from ArticleDatastore
            var current = Cashier.DS.ArticleDatastore.GetArticleEntry(art.ArticleNumber);
            if (current != null)
            {
                // Unlike invoice lines, order lines carry no stock flag; the other fields are
                // taken the same way.
                return new OrderArticleEntry
                {
                    ArticleName = art.ArticleText ?? current.Name,
                    ArticleNumber = current.ArticleNumber,
                    Quantity = art.Quantity,
                    RetailPrice = art.UnitPrice,
                    Vat = current.Vat,
                    IsTextRow = false,
                    Unit = current.Unit
                };
            }

            return null;
        }
    }
}
