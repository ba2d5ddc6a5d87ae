/*
 * Defines the WCF contract of a remote integration service: eight operations for customers, orders
 * and articles, and the data-contract types that travel with them. Every operation returns Result
 * or a subclass of it, so each reply carries a Status and a Message alongside its payload. Both
 * search replies share QueryResult's list of number-and-name hits.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dradario.Isupos.ISUVisma.ServiceLibrary
{
    /// <summary>
    /// WCF contract of the Visma integration service the till reaches over net.tcp
    /// (VismaSericeHost:VismaServicePort/VismaIntegrationService): customers, orders and articles
    /// of the Visma administration, and notes/orders made from receipts.
    /// </summary>
    [ServiceContract]
    public interface IVismaIntegrationService
    {
        /// <summary>
        /// Ping's reply carries only Status and Message.
        /// </summary>
        [OperationContract] Result Ping();
        [OperationContract] QueryResult CustomerQuery(string filter);
        [OperationContract] CustomerGetResult CustomerGet(string customerNumber);
        /// <summary>
        /// Order numbers are doubles throughout this contract: in requests, in Order, and in the
        /// create results.
        /// </summary>
        [OperationContract] OrderGetResult OrderGet(double orderNumber);
        [OperationContract] OrderQueryResult OrderQuery(string filter);
        [OperationContract] ArticleGetResult ArticleGet(string articleNumber);
        [OperationContract] OrderCreateNoteResult OrderCreateNote(double orderNumber, Dictionary<int, OrderUpdateEntry> articles);
        [OperationContract] OrderAddResult OrderAdd(Order order);
    }

    /// <summary>
    /// A value without EnumMember cannot be serialised under DataContract, so a new status needs
    /// the attribute and must be known to both ends.
    /// </summary>
    [DataContract]
    public enum ResultStatusEnum
    {
        [EnumMember] OK,
        [EnumMember] Error
    }

    /// <summary>
    /// KnownType lets a QueryResult travel where a plain Result is declared; no other subclass is
    /// listed.
    /// </summary>
    [DataContract]
    [KnownType(typeof(QueryResult))]
    public class Result
    {
        [DataMember] public ResultStatusEnum Status { get; set; }
        [DataMember] public string Message { get; set; }
    }

    /// <summary>One hit of a customer or order search.</summary>
    [DataContract]
    public class QueryEntry
    {
        [DataMember] public string Number { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class QueryResult : Result
    {
        /// <summary>
        /// DataContractSerializer runs no initialisers when reading, so Entries can arrive null if
        /// the sender left it out; the same holds for Order.Rows.
        /// </summary>
        [DataMember] public List<QueryEntry> Entries { get; set; } = new List<QueryEntry>();
    }

    /// <summary>
    /// Adds no members; it gives OrderQuery a return type of its own.
    /// </summary>
    [DataContract]
    public class OrderQueryResult : QueryResult { }

    [DataContract]
    public class Customer
    {
        [DataMember] public string CustomerNumber { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class CustomerGetResult : Result
    {
        [DataMember] public Customer Customer { get; set; }
    }

    [DataContract]
    public class OrderRow
    {
        [DataMember] public int LineNumber { get; set; }
        [DataMember] public string ArticleNumber { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public decimal Quantity { get; set; }
        /// <summary>
        /// Prices and quantities are decimals, which keeps them exact on the wire, unlike the
        /// double order numbers.
        /// </summary>
        [DataMember] public decimal PriceIncVat { get; set; }
    }

    [DataContract]
    public class Order
    {
        [DataMember] public double OrderNumber { get; set; }
        [DataMember] public string CustomerNumber { get; set; }
        [DataMember] public string YourReference { get; set; }
        [DataMember] public List<OrderRow> Rows { get; set; } = new List<OrderRow>();
    }

    [DataContract]
    public class OrderGetResult : Result
    {
        [DataMember] public Order Order { get; set; }
    }

    [DataContract]
    public class ArticleGetResult : Result
    {
        [DataMember] public string ArticleNumber { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal PriceIncVat { get; set; }
    }

    /// <summary>Quantity delivered of one order row, keyed by the row's line number.</summary>
    [DataContract]
    public class OrderUpdateEntry
    {
        [DataMember] public string ArticleNumber { get; set; }
        [DataMember] public decimal Quantity { get; set; }
    }

    [DataContract]
    public class OrderCreateNoteResult : Result
    {
        [DataMember] public double NoteNumber { get; set; }
    }

    [DataContract]
    public class OrderAddResult : Result
    {
        [DataMember] public double OrderNumber { get; set; }
    }
}
