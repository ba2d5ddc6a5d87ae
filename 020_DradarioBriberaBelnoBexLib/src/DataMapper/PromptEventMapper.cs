/*
 * Builds PromptEventArgs from a DisplayRequest that carries a PromptId. It collects the text of
 * every Input/Option in document order, plus the input's Type and Required flag.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
	using System.Xml;
	using DataModel;

    public class PromptEventMapper
    {
       public PromptEventArgs CreateEventArgs(XmlDocument data)
        {
            var promptIdNode = data.SelectSingleNode("SaleToPOIRequest/DisplayRequest/PromptId");
            if (promptIdNode == null)
            {
                // Unlike the other mappers, this returns null instead of throwing.
                return null;
            }
            var optionNodes = data.SelectNodes("SaleToPOIRequest/DisplayRequest/Input/Option");             
            var result = new PromptEventArgs(promptIdNode.InnerText);
            foreach (XmlNode node in optionNodes)
            {
                result.AddOption(node.InnerText);
            }
            var inputNode = data.SelectSingleNode("SaleToPOIRequest/DisplayRequest/Input");
            result.Type = Helper.GetStringAttribute(inputNode, "Type");
            // Only 'yes', in any case, sets Required; spaces are not trimmed, and a missing
            // attribute gives false.
            result.Required = Helper.GetStringAttribute(inputNode, "Required").ToLower() == "yes" ? true : false;
            return result;
        }
    }
}
