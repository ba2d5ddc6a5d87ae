/*
 * Defines a receipt article entry that carries an extra usage flag and can be built as a
 * field-by-field copy of any existing ReceiptArticleEntry. The three constructors only pass their
 * arguments to the base class: a default one, one tied to a receipt, and one for serialization.
 * CloneFrom builds the copy with the parameterless constructor, so no receipt is passed to the new
 * entry. It copies most values as they are, but changes a few: the datastore id, the price signs
 * on returned articles, the post-add processing flag and the usage flag.
 */
using System;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    /// <summary>
    /// Virtual receipt article entry
    /// </summary>
    public class VirtualArticleEntry : ReceiptArticleEntry
    {
        
        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualArticleEntry() : base()
        { 
            
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="receipt">Receiptentry</param>
        public VirtualArticleEntry(ReceiptEntry receipt) : base(receipt)
        {
            
        }

        /// <summary>
        /// Constructor used for Serialization
        /// </summary>
        public VirtualArticleEntry(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            
        }

        /// <summary>
        /// Starts as false; CloneFrom also sets it to false explicitly, so every cloned entry
        /// starts unused.
        /// </summary>
        public bool IsUsed { get; set; } = false;

        /// <summary>
        /// Clones the specified object into a new VirtualArticleEntry
        /// </summary>
        /// <param name="art">Object to clone from</param>
        /// <returns>New VirtualArticleEntry</returns>
        public static VirtualArticleEntry CloneFrom(ReceiptArticleEntry art)
        {
            // Most properties are assigned straight from art, but a few are not. DatastoreId is
            // set to 0 instead of copied. GrossPrice and NetPrice change sign when
            // art.ReturnedArticle is true, while Quantity keeps its value. For example, a returned
            // article with GrossPrice 100 and NetPrice 80 gives a clone with -100 and -80, and
            // ReturnedArticle is still true. A normal article keeps 100 and 80.
            // PostAddProcessingFlag is a new instance with NeedProcessing false and QuantityChange
            // 0 rather than art's flag. A null art throws NullReferenceException when the first
            // property is read.
            return new VirtualArticleEntry() 
            {
                Account = art.Account,
                ArticleGuid = art.ArticleGuid,
                ArticleType = art.ArticleType,
                ArticleNumber = art.ArticleNumber,
                ArticleSetPrintOption = art.ArticleSetPrintOption,
                Barcode = art.Barcode,
                CardAmount = art.CardAmount,
                CardNote = art.CardNote,
                CardNumber = art.CardNumber,
                CardType = art.CardType,
                CardValidTo = art.CardValidTo,
                CentralSaleId = art.CentralSaleId,
                CommissionValue = art.CommissionValue,
                CostPrice = art.CostPrice,
                DatastoreId = 0,
                Description = art.Description,
                DiscountIsInsuranceRefund = art.DiscountIsInsuranceRefund,
                DiscountIsPrepayment = art.DiscountIsPrepayment,
                DiscountPercent = art.DiscountPercent,
                DiscountSum = art.DiscountSum,
                DiscountType = art.DiscountType,
                ExternalOrderLineNumber = art.ExternalOrderLineNumber,
                GrossPrice = art.ReturnedArticle ? -art.GrossPrice : art.GrossPrice,
                GroupName = art.GroupName,
                InheritDiscount = art.InheritDiscount,
                IsArticleSetArticle = art.IsArticleSetArticle,
                IsArticleSetPartArticle = art.IsArticleSetPartArticle,
                IgnoreSetsAndCampaigns = art.IgnoreSetsAndCampaigns,
                CentralOrderV2Id = art.CentralOrderV2Id,
                CentralOrderV2Origin = art.CentralOrderV2Origin,
                IsOrderV2Article = art.IsOrderV2Article,
                PrepayNumber = art.PrepayNumber,
                Name = art.Name,
                NetPrice = art.ReturnedArticle ? -art.NetPrice : art.NetPrice,
                OpType = art.OpType,
                OrderRowInVisma = art.OrderRowInVisma,
                Quantity = art.Quantity,
                ReturnedArticle = art.ReturnedArticle,
                SerialNumber = art.SerialNumber,
                Text = art.Text,
                totArtDiscVat = art.totArtDiscVat,
                totVat = art.totVat,
                Vat = art.Vat,
                VoucherNote = art.VoucherNote,
                VoucherPrinted = art.VoucherPrinted,
                NonAccumulative = art.NonAccumulative,
                CostCenter = art.CostCenter,
                Project = art.Project,
                ExternalDiscountType = art.ExternalDiscountType,
                PreText = art.PreText,
                PostText = art.PostText,
                DiscountInfo = art.DiscountInfo,
                IsTakeAway = art.IsTakeAway,
                V3OrderOrigin = art.V3OrderOrigin,
                V3OrderOriginType = art.V3OrderOriginType,
                V3OrderOriginName = art.V3OrderOriginName,
                TicketType = art.TicketType,
                GroupGuid = art.GroupGuid,
                TicketOrderRef = art.TicketOrderRef,
                PostAddProcessingFlag = new PostAddProcessingFlag() { NeedProcessing = false, QuantityChange = 0 },
                RequiresIDCard = art.RequiresIDCard,
                AgeLimit = art.AgeLimit,
                ConnectedArticles = art.ConnectedArticles,
                OrderInfo = art.OrderInfo,
                IsUsed = false,
            };
        }
    }
}
