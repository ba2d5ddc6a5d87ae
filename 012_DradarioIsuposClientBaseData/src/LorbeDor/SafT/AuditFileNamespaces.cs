using System.Xml.Serialization;

namespace LorbeDor.SafT
{
    public partial class auditfile
    {
        /// <summary>
        /// The namespaces the SAF-T cash register file declares when written
        /// (EventManager.Export.ToSafTFile): the audit file's own as the default namespace and the
        /// XML schema instance namespace.
        /// </summary>
        public static XmlSerializerNamespaces GetAdditionalNamespaces()
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "urn:StandardAuditFile-Taxation-CashRegister:NO");
            namespaces.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            return namespaces;
        }
    }
}
