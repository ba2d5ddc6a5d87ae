/*
 * Turns a DisplayRequest XML message into DisplayRequestEventArgs. It reads the text of every
 * OutputText element under DisplayOutput/OutputContent and adds one row per element, in document
 * order.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
	using System.Xml;
	using DataModel;

    public class DisplayRequestMapper
    {        
        public DisplayRequestEventArgs CreateEventArgs(XmlDocument data)
        {
            var nodes = data.SelectNodes("SaleToPOIRequest/DisplayRequest/DisplayOutput/OutputContent/OutputText");
            if (nodes == null)
            {
                throw new RequestUnparsable("Not a DisplayRequest message");
            }
            var result = new DisplayRequestEventArgs();
            foreach (XmlNode node in nodes)
            {
                result.AddRow(node.InnerText);                
            }
            return result;
        }
    }
}
