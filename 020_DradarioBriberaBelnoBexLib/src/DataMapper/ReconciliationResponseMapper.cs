/*
 * Maps a ReconciliationResponse into ReconciliationEventArgs. Batch and type attributes come from
 * the root and the result text from Response. Each TransactionTotals element becomes one
 * TransactionTotalData holding its payment and loyalty totals, in document order. Values stay raw
 * text except counts and amounts, which default to 0 when absent or unparsable.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
	using System.Xml;
	using DataModel;

    public class ReconciliationResponseMapper
    {
		public ReconciliationEventArgs CreateEventArgs(XmlDocument data)
		{
			var node = data.SelectSingleNode("SaleToPOIResponse/ReconciliationResponse");
			if (node == null)
			{
				throw new RequestUnparsable("Not a ReconciliationResponse message");
			}
			var result = new ReconciliationEventArgs();

			var responseNode = node.SelectSingleNode("Response");
            // This lookup requires a Response child: when none exists, responseNode is null and
            // this call throws NullReferenceException.
            var aditionalResponseNode = responseNode.SelectSingleNode("AdditionalResponse");
			var transactionTotalsNode = node.SelectNodes("TransactionTotals");


            result.BatchID = Helper.GetStringAttribute(node, "BatchID", "");
            result.ReconciliationType = Helper.GetStringAttribute(node, "ReconciliationType", "");

            // Result stays as the raw attribute text rather than being mapped to an enum as in the
            // payment and reversal mappers.
            result.Result = Helper.GetStringAttribute(responseNode, "Result", "");            
            result.AdditionalResponse = Helper.GetStringValue(aditionalResponseNode);

            // With no TransactionTotals elements the loop does nothing, and TransactionTotal stays
            // as it was created.
            foreach (XmlNode transactionTotalNode in transactionTotalsNode)
            {
                var transactionTotal = new TransactionTotalData();
                transactionTotal.CardBrand = Helper.GetStringAttribute(transactionTotalNode, "CardBrand", "");
                transactionTotal.AcquirerID = Helper.GetStringAttribute(transactionTotalNode, "AcquirerID", "");
                transactionTotal.ReconciliationID = Helper.GetStringAttribute(transactionTotalNode, "ReconciliationID", "");
                transactionTotal.PaymentCurrency = Helper.GetStringAttribute(transactionTotalNode, "PaymentCurrency", "");

                var paymentTotalsNodes = transactionTotalNode.SelectNodes("PaymentTotals");
                foreach (XmlNode paymentTotalNode in paymentTotalsNodes)
                {
                    var paymentTotals = new PaymentTotalsData();
                    paymentTotals.TransactionType = Helper.GetStringAttribute(paymentTotalNode, "TransactionType");
                    // A count such as '12' gives 12; missing or non-integer text gives 0.
                    paymentTotals.TransactionCount = Helper.GetIntAttribute(paymentTotalNode, "TransactionCount");
                    paymentTotals.TransactionAmount = Helper.GetDecimalAttribute(paymentTotalNode, "TransactionAmount");
                    transactionTotal.PaymentTotals.Add(paymentTotals);
                }

                // Loyalty totals reuse PaymentTotalsData with the same three attributes but are
                // stored in the separate LoyaltyTotals list.
                var loyaltyTotalsNodes = transactionTotalNode.SelectNodes("LoyaltyTotals");
                foreach (XmlNode loyaltyTotalNode in loyaltyTotalsNodes)
                {
                    var paymentTotals = new PaymentTotalsData();
                    paymentTotals.TransactionType = Helper.GetStringAttribute(loyaltyTotalNode, "TransactionType");
                    paymentTotals.TransactionCount = Helper.GetIntAttribute(loyaltyTotalNode, "TransactionCount");
                    paymentTotals.TransactionAmount = Helper.GetDecimalAttribute(loyaltyTotalNode, "TransactionAmount");
                    transactionTotal.LoyaltyTotals.Add(paymentTotals);
                }

                // Each total is appended after its inner lists are filled, keeping the XML order.
                result.TransactionTotal.Add(transactionTotal);
            }
			
			return result;
		}
    }
}
