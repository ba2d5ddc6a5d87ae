// Stand-in for the Visma integration service (IVismaIntegrationService, reached over net.tcp): keeps
// the orders and delivery notes it is sent and answers article look-ups from the articles the run
// gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Dradario.Isupos.ISUVisma.ServiceLibrary;

namespace StandIns
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class VismaService : IVismaIntegrationService
    {
        /// <summary>Articles of the Visma administration by number (number, name, price).</summary>
        public Dictionary<string, ArticleGetResult> Articles { get; } = new Dictionary<string, ArticleGetResult>();
        public Dictionary<double, Order> Orders { get; } = new Dictionary<double, Order>();
        /// <summary>Delivery notes by note number: the order and the delivered rows by line number.</summary>
        public Dictionary<double, Tuple<double, Dictionary<int, OrderUpdateEntry>>> Notes { get; } = new Dictionary<double, Tuple<double, Dictionary<int, OrderUpdateEntry>>>();

        public Result Ping()
        {
            return new Result { Status = ResultStatusEnum.OK, Message = "Visma" };
        }

        public ArticleGetResult ArticleGet(string articleNumber)
        {
            lock (this)
                return Articles.TryGetValue(articleNumber ?? "", out ArticleGetResult article)
                    ? new ArticleGetResult { Status = ResultStatusEnum.OK, ArticleNumber = article.ArticleNumber, Name = article.Name, PriceIncVat = article.PriceIncVat }
                    : new ArticleGetResult { Status = ResultStatusEnum.Error, Message = "Artikeln finns inte: " + articleNumber };
        }

        /// <summary>An order needs a customer and rows; it gets the next order number.</summary>
        public OrderAddResult OrderAdd(Order order)
        {
            lock (this)
            {
                if (string.IsNullOrWhiteSpace(order?.CustomerNumber) || order.Rows == null || order.Rows.Count == 0)
                    return new OrderAddResult { Status = ResultStatusEnum.Error, Message = "Ordern saknar kund eller rader" };
                order.OrderNumber = Orders.Keys.DefaultIfEmpty(0).Max() + 1;
                Orders[order.OrderNumber] = order;
                return new OrderAddResult { Status = ResultStatusEnum.OK, OrderNumber = order.OrderNumber };
            }
        }

        /// <summary>A note is made for an order held here, of rows whose articles are on that order.</summary>
        public OrderCreateNoteResult OrderCreateNote(double orderNumber, Dictionary<int, OrderUpdateEntry> articles)
        {
            lock (this)
            {
                if (!Orders.TryGetValue(orderNumber, out Order order))
                    return new OrderCreateNoteResult { Status = ResultStatusEnum.Error, Message = "Ordern finns inte: " + orderNumber };
                if (articles == null || articles.Count == 0 || articles.Values.Any(a => order.Rows.All(r => r.ArticleNumber != a.ArticleNumber)))
                    return new OrderCreateNoteResult { Status = ResultStatusEnum.Error, Message = "Raderna finns inte på ordern: " + orderNumber };
                double note = Notes.Keys.DefaultIfEmpty(0).Max() + 1;
                Notes[note] = Tuple.Create(orderNumber, articles);
                return new OrderCreateNoteResult { Status = ResultStatusEnum.OK, NoteNumber = note };
            }
        }

        // Not called by the client's jobs here.
        public QueryResult CustomerQuery(string filter) => throw new NotSupportedException();
        public CustomerGetResult CustomerGet(string customerNumber) => throw new NotSupportedException();
        public OrderGetResult OrderGet(double orderNumber) => throw new NotSupportedException();
        public OrderQueryResult OrderQuery(string filter) => throw new NotSupportedException();
    }
}
