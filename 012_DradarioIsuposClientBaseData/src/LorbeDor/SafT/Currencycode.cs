namespace LorbeDor.SafT {
    
    /// <summary>
    /// ISO 4217 currency code of the SAF-T cash register file (curCode); only the codes the export
    /// writes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public enum Currencycode {
        NOK,
    }
}
