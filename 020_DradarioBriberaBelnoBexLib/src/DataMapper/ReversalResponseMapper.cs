/*
 * Maps a ReversalResponse into ReversalResponseEventArgs. It reads the result, error condition,
 * additional response, and POI transaction ID and timestamp the same way as the payment mapper,
 * but has no payment result part. Missing pieces fall back to empty text or the current time.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
    using System.Xml;
    using DataModel;

	public class ReversalResponseMapper
	{
		public ReversalResponseEventArgs CreateEventArgs(XmlDocument data)
		{
			var node = data.SelectSingleNode("SaleToPOIResponse/ReversalResponse");
			if (node == null)
			{
				throw new RequestUnparsable("Not a ReversalResponse message");
			}
			var result = new ReversalResponseEventArgs();

			var responseNode = node.SelectSingleNode("Response");
			var additionalResponseNode = node.SelectSingleNode("Response/AdditionalResponse");
			var poiTrxIdNode = node.SelectSingleNode("POIData/POITransactionID");

			result.Result = GetPaymentResultEnum(responseNode);
			result.ErrorCondition = Helper.GetStringAttribute(responseNode, "ErrorCondition", "");
			result.AdditionalResponse = Helper.GetStringValue(additionalResponseNode, "");
			result.TransactionID = Helper.GetStringAttribute(poiTrxIdNode, "TransactionID", "");
			// An absent or unparsable TimeStamp uses the local time at mapping.
			result.TimeStamp = Helper.GetDateTimeAttribute(poiTrxIdNode, "TimeStamp", System.DateTime.Now);
			return result;
		}

		public ReversalResultEnum GetPaymentResultEnum(XmlNode node)
		{
			if (node == null)
			{
				// por defecto que sea failure
				return ReversalResultEnum.Failure;
			}
			// Case and surrounding spaces are ignored: only 'success' gives Success, and anything
			// else, including a missing Result, gives Failure.
			switch (Helper.GetStringAttribute(node, "Result", "").ToLower().Trim())
			{
				case "success":
					return ReversalResultEnum.Success;
				case "failure":
					return ReversalResultEnum.Failure;
				default:
					return ReversalResultEnum.Failure;
			}
		}
	}
}
