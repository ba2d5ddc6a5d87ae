/*
 * Converts article types between the local Data.Article enum and the FenviFen.Article enum, in
 * both directions, by matching member names. Twelve named members map one to one, and any value
 * without a case becomes Unknown rather than throwing. The two methods are mirror images, so a
 * round trip keeps each listed member, including Unknown.
 */
using System;
using Dradario.Isupos.Client.Base.Data.Article;
using FenviFen.Article;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder.Extensions
{
    public static class ArticleTypeEnumExtension
    {
        /// <summary>
        /// Maps a local article type to the FenviFen type of the same name. A value with no case
        /// here, such as an integer cast into the enum that names no member, falls to default.
        /// </summary>
        public static FenviFen.Article.ArticleTypeEnum Convert(this Data.Article.ArticleTypeEnum me)
        {
            switch (me)
            {
                case Data.Article.ArticleTypeEnum.Invoice:
                    return FenviFen.Article.ArticleTypeEnum.Invoice;
                case Data.Article.ArticleTypeEnum.Table:
                    return FenviFen.Article.ArticleTypeEnum.Table;
                case Data.Article.ArticleTypeEnum.InvAdj:
                    return FenviFen.Article.ArticleTypeEnum.InvAdj;
                case Data.Article.ArticleTypeEnum.Delivery:
                    return FenviFen.Article.ArticleTypeEnum.Delivery;
                case Data.Article.ArticleTypeEnum.Receivables:
                    return FenviFen.Article.ArticleTypeEnum.Receivables;
                case Data.Article.ArticleTypeEnum.BookedInvoice:
                    return FenviFen.Article.ArticleTypeEnum.BookedInvoice;
                case Data.Article.ArticleTypeEnum.Parcel:
                    return FenviFen.Article.ArticleTypeEnum.Parcel;
                case Data.Article.ArticleTypeEnum.Return:
                    return FenviFen.Article.ArticleTypeEnum.Return;
                case Data.Article.ArticleTypeEnum.Default:
                    return FenviFen.Article.ArticleTypeEnum.Default;
                case Data.Article.ArticleTypeEnum.BringForeward:
                    return FenviFen.Article.ArticleTypeEnum.BringForeward;
                case Data.Article.ArticleTypeEnum.PickingPoint:
                    return FenviFen.Article.ArticleTypeEnum.PickingPoint;
                case Data.Article.ArticleTypeEnum.Contractors:
                    return FenviFen.Article.ArticleTypeEnum.Contractors;
                case Data.Article.ArticleTypeEnum.Unknown:
                    return FenviFen.Article.ArticleTypeEnum.Unknown;
                // Reached by any value not listed above. A member added to the local enum without
                // its own case converts silently to Unknown.
                default:
                    return FenviFen.Article.ArticleTypeEnum.Unknown;
            }
        }

        /// <summary>
        /// Maps a FenviFen article type back to the local type of the same name. Unknown has no
        /// case of its own here, but it reaches default and still yields Unknown, so both
        /// directions agree.
        /// </summary>
        public static Data.Article.ArticleTypeEnum Convert(this FenviFen.Article.ArticleTypeEnum me)
        {
            switch (me)
            {
                case FenviFen.Article.ArticleTypeEnum.Invoice:
                    return Data.Article.ArticleTypeEnum.Invoice;
                case FenviFen.Article.ArticleTypeEnum.Table:
                    return Data.Article.ArticleTypeEnum.Table;
                case FenviFen.Article.ArticleTypeEnum.InvAdj:
                    return Data.Article.ArticleTypeEnum.InvAdj;
                case FenviFen.Article.ArticleTypeEnum.Delivery:
                    return Data.Article.ArticleTypeEnum.Delivery;
                case FenviFen.Article.ArticleTypeEnum.Receivables:
                    return Data.Article.ArticleTypeEnum.Receivables;
                case FenviFen.Article.ArticleTypeEnum.BookedInvoice:
                    return Data.Article.ArticleTypeEnum.BookedInvoice;
                case FenviFen.Article.ArticleTypeEnum.Parcel:
                    return Data.Article.ArticleTypeEnum.Parcel;
                case FenviFen.Article.ArticleTypeEnum.Return:
                    return Data.Article.ArticleTypeEnum.Return;
                case FenviFen.Article.ArticleTypeEnum.Default:
                    return Data.Article.ArticleTypeEnum.Default;
                case FenviFen.Article.ArticleTypeEnum.BringForeward:
                    return Data.Article.ArticleTypeEnum.BringForeward;
                case FenviFen.Article.ArticleTypeEnum.PickingPoint:
                    return Data.Article.ArticleTypeEnum.PickingPoint;
                case FenviFen.Article.ArticleTypeEnum.Contractors:
                    return Data.Article.ArticleTypeEnum.Contractors;
                // Catches Unknown and any FenviFen member without a case, so a new member there
                // also converts silently to Unknown.
                default:
                    return Data.Article.ArticleTypeEnum.Unknown;
            }
        }
    }
}
