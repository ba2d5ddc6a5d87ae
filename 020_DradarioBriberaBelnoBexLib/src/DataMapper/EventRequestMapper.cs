/*
 * Maps an EventNotification request into EventRequestEventArgs. The event name and timestamp come
 * from attributes, and the details and rejected message come from child elements; any missing part
 * becomes an empty string.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
	using System.Xml;
	using DataModel;

	public class EventRequestMapper
	{
        public static int Counter = 0;
		public EventRequestEventArgs CreateEventArgs(XmlDocument data)
        {
            var node = data.SelectSingleNode("SaleToPOIRequest/EventNotification");
            if (node == null)
            {
                throw new RequestUnparsable("Not a EventNotification message");
            }
            // A TimeStamp that is absent, or is not XML dateTime text, is replaced by the local
            // time at mapping.
            var result = new EventRequestEventArgs()
            {
                EventDetails = Helper.GetStringValue(node.SelectSingleNode("EventDetails")),
                EventToNotify = Helper.GetStringAttribute(node, "EventToNotify"),
                RejectedMessage = Helper.GetStringValue(node.SelectSingleNode("RejectedMessage")),
                Timestamp = Helper.GetDateTimeAttribute(node, "TimeStamp", System.DateTime.Now)
            };
            return result;
        }
	}
}
