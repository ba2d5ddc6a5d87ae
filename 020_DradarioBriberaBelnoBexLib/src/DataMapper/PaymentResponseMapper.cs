/*
 * Maps a PaymentResponse message into PaymentResponseEventArgs. CreateEventArgs checks the root
 * path and looks up the Response, POIData and PaymentResult parts. It then fills each field
 * through Helper or the two enum readers. Any missing part falls back to empty text, zero, the
 * current time or the enum default instead of failing.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
    using System.Xml;
    using DataModel;
    
    public class PaymentResponseMapper
    {
        public PaymentResponseEventArgs CreateEventArgs(XmlDocument data)
        {
            var node = data.SelectSingleNode("SaleToPOIResponse/PaymentResponse");
            if (node == null)
            {
                throw new RequestUnparsable("Not a PaymentResponse message");
            }
            var result = new PaymentResponseEventArgs();

            // These lookups may return null; every reader below accepts null and returns its
            // default.
            var responseNode = node.SelectSingleNode("Response");
            var additionalResponseNode = node.SelectSingleNode("Response/AdditionalResponse");
            var poiTrxIdNode = node.SelectSingleNode("POIData/POITransactionID");
            var paymentResultNode = node.SelectSingleNode("PaymentResult");
            var amountsRespNode = node.SelectSingleNode("PaymentResult/AmountsResp");

            result.Result = GetPaymentResultEnum(responseNode);
            result.ErrorCondition = Helper.GetStringAttribute(responseNode, "ErrorCondition", "");
            result.AdditionalResponse = Helper.GetStringValue(additionalResponseNode, "");
            result.TransactionID = Helper.GetStringAttribute(poiTrxIdNode, "TransactionID", "");
            // When POITransactionID or its TimeStamp is absent, the local time at mapping is used.
            result.TimeStamp = Helper.GetDateTimeAttribute(poiTrxIdNode, "TimeStamp", System.DateTime.Now);
            result.PaymentType = GetPaymentTypeEnum(paymentResultNode);
            // AuthorizedAmount is parsed with invariant culture; an absent or unparsable value
            // gives 0.
            result.AuthorizedAmount = Helper.GetDecimalAttribute(paymentResultNode, "AuthorizedAmount");
            return result;
        }

        public PaymentResultEnum GetPaymentResultEnum(XmlNode node)
        {
            if (node == null)
            {
                // por defecto que sea failure
                return PaymentResultEnum.Failure;
            }
            // The comparison ignores case and surrounding spaces, so ' SUCCESS ' gives Success.
            // Any other text, including an absent Result attribute, counts as Failure.
            switch (Helper.GetStringAttribute(node, "Result", "").ToLower().Trim())
            {
                case "success":
                    return PaymentResultEnum.Success;
                case "failure":
                    return PaymentResultEnum.Failure;
                default:
                    return PaymentResultEnum.Failure;
            }
        }

        public PaymentTypeEnum GetPaymentTypeEnum(XmlNode node)
        {
            if (node == null)
            {
                return PaymentTypeEnum.Normal;
            }
            // Only 'refund', in any case, gives Refund; everything else, including a missing
            // attribute, gives Normal.
            switch (Helper.GetStringAttribute(node, "PaymentType", "").ToLower().Trim())
            {
                case "normal":
                    return PaymentTypeEnum.Normal;
                case "refund":
                    return PaymentTypeEnum.Refund;
                default:
                    return PaymentTypeEnum.Normal;
            }
        }
    }
}
