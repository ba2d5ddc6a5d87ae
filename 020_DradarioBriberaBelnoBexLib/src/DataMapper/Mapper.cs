/*
 * Static entry point that routes a parsed XML message to the matching mapper. Each call creates a
 * new mapper, so no state is kept between messages. Each method returns the mapper's result
 * unchanged, so exceptions such as RequestUnparsable pass straight to the caller. The prompt
 * mapping returns null when there is no PromptId.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
    using System.Xml;
    using BelnoBexLib.DataModel;
  
    public class Mapper
    {
        public static PrintRequestEventArgs PrintRequestToEventArgs(XmlDocument data)
		{
			var response = new PrintRequestMapper();
			return response.CreateEventArgs(data);
        }

        public static DisplayRequestEventArgs DisplayRequestToEventArgs(XmlDocument data)
        {
            var parser = new DisplayRequestMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }

        /// <summary>
        /// This method and DisplayRequestToEventArgs both read SaleToPOIRequest/DisplayRequest, so
        /// one message can go to each: one yields the display rows, the other the prompt.
        /// </summary>
        public static PromptEventArgs PromtEventsToEventArgs(XmlDocument data)
        {
            var parser = new PromptEventMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }

        public static EventRequestEventArgs EventRequestToEventArgs(XmlDocument data)
        {
            var parser = new EventRequestMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }

        public static ReconciliationEventArgs ReconciliationResponseToEventArgs(XmlDocument data)
        {
            var parser = new ReconciliationResponseMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }

        public static PaymentResponseEventArgs PaymentResponseToEventArgs(XmlDocument data)
        {
            var parser = new PaymentResponseMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }

        public static ReversalResponseEventArgs ReversalResponseToEventArgs(XmlDocument data)
        {
            var parser = new ReversalResponseMapper();
            var result = parser.CreateEventArgs(data);
            return result;
        }
    }
}
