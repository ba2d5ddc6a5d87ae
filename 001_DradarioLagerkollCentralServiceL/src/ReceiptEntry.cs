/*
 * Data contracts for one sales receipt: its header fields, article lines, member card payments and
 * used prepay cards, plus the results of RegisterSale and GetReceipt. The same ReceiptEntry type
 * is sent to RegisterSale and comes back from GetReceipt. ReceiptEntry, ReceiptArticleEntry and
 * ReceiptMemberCardEntry each have a GetInfo method that flattens their public properties into one
 * name=value text. The receipt's version also appends the text of its lines and cards after its
 * own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class ReceiptEntry
    {
        /// <summary>
        /// Only Articles is created here; MemberCards, OrderV2IdList and UsedPrepayCards stay null
        /// until they are set. A receipt deserialized by the DataContractSerializer skips this
        /// constructor, so even Articles is null when it was absent from the message.
        /// </summary>
        public ReceiptEntry()
        {
            this.Articles = new List<ReceiptArticleEntry>();
        }

        [DataMember]
        public string ReceiptNumber { get; set; }

        [DataMember]
        public string CashierName { get; set; }

        [DataMember]
        public DateTime SalesTime { get; set; }

        [DataMember]
        public string CustomerNumber { get; set; }

        [DataMember]
        public string CustomerName { get; set; }

        [DataMember]
        public SalesTypeEnum SalesType { get; set; }

        [DataMember]
        public List<ReceiptArticleEntry> Articles { get; set; }

        [DataMember]
        public bool IsRepurchase { get; set; }

        [DataMember]
        public List<ReceiptMemberCardEntry> MemberCards { get; set; }

        [DataMember]
        public string OurReference { get; set; }

        [DataMember]
        public string PerformedBy { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }

        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public List<string> OrderV2IdList { get; set; }
        [DataMember]
        public string OrginalReceiptNumber { get; set; }

        [DataMember]
        public List<UsedPrepayCard> UsedPrepayCards { get; set; }

        [DataMember]
        public string CashierUserGuid { get; set; }

        /// <summary>
        /// Builds the text by walking every public property that TypeDescriptor reports, in the
        /// order it reports them, and appending name=value followed by a comma, so the text ends
        /// with a comma. Collection properties are formatted with their ToString, which for List
        /// gives the type name rather than the items, and null values become empty text; decimals
        /// and dates are formatted with the current culture. Article lines and member card entries
        /// are then appended through their own GetInfo with no separator, skipping null lists and
        /// null items.
        /// </summary>
        public string GetInfo()
        {
            string text = "";
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
            {
                if (descriptor != null)
                {
                    string name = descriptor.Name;
                    object value = descriptor.GetValue(this);
                    text += string.Format("{0}={1}", name, value);
                    text += ",";
                }
            }


            // These null checks matter because Articles can be null after deserialization or an
            // explicit assignment, and the constructor does not create MemberCards.
            if (Articles != null)
            {
                foreach (ReceiptArticleEntry a in Articles)
                {
                    if (a != null)
                    {
                        text += a.GetInfo();
                    }
                }
            }

            if (MemberCards != null)
            {
                foreach (ReceiptMemberCardEntry m in MemberCards)
                {
                    if (m != null)
                    {
                        text += m.GetInfo();
                    }
                }
            }
            return text;
        }

        [DataMember]
        public string ContractCustomerNumber { get; set; }

        [DataMember]
        public string ContractCustomerName { get; set; }
    }

    [DataContract]
    public class UsedPrepayCard
    {
        [DataMember]
        public string Number { get; set; }

        [DataMember]
        public string SalesReceiptNumber { get; set; }

        [DataMember]
        public decimal Amount { get; set; }
    }

    [DataContract]
    public class ReceiptMemberCardEntry
    {
        [DataMember]
        public string MemberCardNumber { get; set; }

        [DataMember]
        public decimal MemberCardAmountIncVat { get; set; }

        #region methods
        /// <summary>
        /// Uses the same flattening as ReceiptEntry.GetInfo: a card numbered C1 paying 50 gives
        /// MemberCardNumber=C1,MemberCardAmountIncVat=50, with the pairs in the order
        /// TypeDescriptor returns them.
        /// </summary>
        public string GetInfo()
        {
            string text = "";
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
            {
                if (descriptor != null)
                {
                    string name = descriptor.Name;
                    object value = descriptor.GetValue(this);
                    text += string.Format("{0}={1}", name, value);
                    text += ",";
                }
            }
            return text;
        }
        #endregion
    }

    [DataContract]
    public class ReceiptArticleEntry
    {
        [DataMember]
        public decimal Quantity { get; set; }
        
        [DataMember]
        public decimal PriceIncVat { get; set; }
        
        [DataMember]
        public decimal Discount { get; set; }
        
        [DataMember]
        public string ArticleNumber { get; set; }
        
        [DataMember]
        public string ArticleName { get; set; }
        
        [DataMember]
        public string ArticleDescription { get; set; }
        
        [DataMember]
        public string Group { get; set; }
        
        [DataMember]
        public string Brand { get; set; }
        
        [DataMember]
        public int Vat { get; set; }

        [DataMember]
        public bool NotStock { get; set; }
        
        [DataMember]
        public int SalesId { get; set; }

        [DataMember]
        public bool NoRefund { get; set; }

        [DataMember]
        public decimal RefundableQuantity { get; set; }

        [DataMember]
        public string Supplier { get; set; }

        #region methods
        /// <summary>
        /// Flattens the line's public properties into name=value, text. Properties declared below
        /// this method, such as VatRateDec and the prepay fields, are included too because
        /// TypeDescriptor reads the whole type.
        /// </summary>
        public string GetInfo()
        {
            string text = "";
            foreach(PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
            {
                if (descriptor != null)
                {
                    string name = descriptor.Name;
                    object value = descriptor.GetValue(this);
                    text += string.Format("{0}={1}", name, value);
                    text += ",";
                }
            }
            return text;
        }
        #endregion

        [DataMember]
        public decimal VatRateDec { get; set; }
        [DataMember]
        public string DiscountComment { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public int SalesAccount { get; set; }

        [DataMember]
        public string PrepayNumber { get; set; }
        [DataMember]
        public string PrepayedOrderNumber { get; set; }
        [DataMember]
        public bool IsOrderArticle { get; set; }
        [DataMember]
        public bool IsVirtualArticle { get; set; }
    }

    [DataContract]
    public class RegisterSaleResult : Result
    {
        public RegisterSaleResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "Sales registered.";
        }

        /// <summary>
        /// Documents created for the registered sale; null when none were filled in.
        /// </summary>
        [DataMember]
        public List<SaleDocument> SaleDocuments { get; set; }
    }

    [DataContract]
    public class SaleDocument
    {
        [DataMember]
        public string DocumentGuid { get; set; }

        [DataMember]
        public string DocumentName { get; set; }
    }

    [DataContract]
    public class GetReceiptResult : Result
    {
        /// <summary>
        /// A new GetReceiptResult carries the message Sales registered. and an empty ReceiptEntry
        /// whose Articles list exists but has no lines.
        /// </summary>
        public GetReceiptResult()
        {
            this.Status = ResultStatusEnum.Ok;
            this.Message = "Sales registered.";
            this.Receipt = new ReceiptEntry();
        }

        [DataMember]
        public ReceiptEntry Receipt { get; set; }
    }
}
