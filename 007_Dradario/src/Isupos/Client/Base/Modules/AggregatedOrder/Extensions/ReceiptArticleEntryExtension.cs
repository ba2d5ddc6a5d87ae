/*
 * Fills one receipt article line with references to its ServeIt order, using orders already loaded
 * into an ExtOrderData. Only articles with the ServeitBackend origin are touched. Such a line is
 * always flagged as an order-v2 article, but its origin number and texts are set only when its
 * order number is in the cache. If the order failed to load, PreText and PostText keep whatever
 * they held before. The caller decides which line opens an order and which line closes it.
 */
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions;
using Dradario.Bribera.Translation;
using FenviFen.AggregatedOrders;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    public static class ReceiptArticleEntryExtension
    {
        public static void AddExtOrderRefs(this ReceiptArticleEntry me, AggregatedOrderArticle article, ExtOrderData orderData, bool newOrderRef, bool lastArtForOrderRef)
        {
            switch (article.Origin)
            {
                case OrderOrigin.ServeitBackend:
                    me.IsOrderV2Article = true;
                    if (orderData != null && orderData.ServeItOrders?.ContainsKey(article.OrderNumber) == true)
                    {
                        // If Data is null, the origin becomes null instead of the order number.
                        me.CentralOrderV2Origin = orderData.ServeItOrders[article.OrderNumber].Data?.Number.ToString();

                        if (newOrderRef)
                        {
                            // Only the first line of an order gets the header, for example the
                            // translated word followed by 1042. If Data is null, the null
                            // concatenates as empty, leaving the translated word and a trailing
                            // space.
                            me.PreText = Manager.Tr("Kundorder") + " " + orderData.ServeItOrders[article.OrderNumber].Data?.Number;
                        }
                        else
                        {
                            // The header is cleared on later lines, so each order shows it only
                            // once.
                            me.PreText = "";
                        }

                        // Only the last line of an order gets the notes, taken from rows with zero
                        // quantity that carry a non-blank receipt note, joined by CRLF. If Data or
                        // Rows is null, the notes are empty.
                        if (lastArtForOrderRef)
                        {
                            me.PostText = string.Join("\r\n",
                                orderData.ServeItOrders[article.OrderNumber].Data?.Rows?.Where(x => x.Quantity == 0)
                                    .Where(x => !string.IsNullOrWhiteSpace(x.ReceiptNote)).Select(x => x.ReceiptNote) ?? Enumerable.Empty<string>());
                        }
                        else
                        {
                            me.PostText = "";
                        }
                    }
                    break;
            }
        }
    }
}
