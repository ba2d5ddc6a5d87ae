/*
 * Maps the Norwegian SAF-T cash register audit file onto classes for XmlSerializer and silences
 * the missing-doc-comment warning (1591). auditfile is the root and holds a header and a company.
 * The company holds reference lists and locations, each location holds cash registers, and each
 * register holds events, which may carry a Z or X report, and cash transactions with lines, VAT,
 * discounts, raises, rounding and payments. Each property becomes an element in declaration order.
 * Value-typed properties are always written unless a paired ...Specified flag is false, and null
 * references and arrays are left out.
 */
#pragma warning disable 1591
// The SAF-T cash register audit file (urn:StandardAuditFile-Taxation-CashRegister:NO) in the form
// xsd.exe gives it, next to the payment class above: the elements SafTGenerator fills, in the
// schema's order. Dates and times are written as xs:date and xs:time.
namespace LorbeDor.SafT {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO", IsNullable=false)]
    public partial class auditfile {
        
        /// <summary>
        /// A null header is left out of the output rather than written empty, because references
        /// without IsNullable are skipped when null. The same holds for company.
        /// </summary>
        public auditfileHeader header { get; set; }
        
        public auditfileCompany company { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileHeader {
        
        /// <summary>
        /// A string property is written as plain text, and a null value leaves the element out;
        /// this holds for every string property here.
        /// </summary>
        public string fiscalYear { get; set; }
        
        /// <summary>
        /// DataType date writes only the date part. The time of day in the DateTime is dropped on
        /// output and comes back as midnight on reading.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime startDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime endDate { get; set; }
        
        public Currencycode curCode { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime dateCreated { get; set; }
        
        /// <summary>
        /// DataType time writes only the time of day, so the day has to come from dateCreated. Both
        /// properties can be set from one DateTime.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime timeCreated { get; set; }
        
        public string softwareDesc { get; set; }
        
        public string softwareVersion { get; set; }
        
        public string softwareCompanyName { get; set; }
        
        public string auditfileVersion { get; set; }
        
        public string userID { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompany {
        
        public string companyIdent { get; set; }
        
        public string companyName { get; set; }
        
        /// <summary>
        /// Countrycode has the single member NO, which is also its default, so this element is
        /// written as NO. If an undefined number is cast in, XmlSerializer throws instead of
        /// writing it.
        /// </summary>
        public Countrycode taxRegistrationCountry { get; set; }
        
        public string taxRegIdent { get; set; }
        
        /// <summary>
        /// XmlElement on an array writes one postalAddress element per item directly inside
        /// company, with no wrapper. A null or empty array writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("postalAddress")]
        public auditfileCompanyPostalAddress[] postalAddress { get; set; }
        
        /// <summary>
        /// XmlArrayItem wraps the items: a vatCodeDetails element holds one vatCodeDetail per item.
        /// A null array leaves the wrapper out, an empty array writes the wrapper with no children,
        /// and IsNullable=false makes null items be skipped.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("vatCodeDetail", IsNullable=false)]
        public auditfileCompanyVatCodeDetail[] vatCodeDetails { get; set; }
        
        /// <summary>
        /// This uses the same wrapper pattern as vatCodeDetails: an employees element holding
        /// employee elements. articles and basics follow it too.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("employee", IsNullable=false)]
        public auditfileCompanyEmployee[] employees { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("article", IsNullable=false)]
        public auditfileCompanyArticle[] articles { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("basic", IsNullable=false)]
        public auditfileCompanyBasic[] basics { get; set; }
        
        /// <summary>
        /// location elements repeat directly under company, and each one groups its cash registers.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("location")]
        public auditfileCompanyLocation[] location { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyPostalAddress {
        
        public string streetname { get; set; }
        
        public string city { get; set; }
        
        public string postalCode { get; set; }
        
        public Countrycode country { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyVatCodeDetail {
        
        public string vatCode { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime dateOfEntry { get; set; }
        
        public string vatDesc { get; set; }
        
        public string standardVatCode { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyEmployee {
        
        public string empID { get; set; }
        
        /// <summary>
        /// An employee carries a date and a separate time element, written from two DateTime
        /// properties that each give only their own part.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime dateOfEntry { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime timeOfEntry { get; set; }
        
        public string firstName { get; set; }
        
        public string surName { get; set; }
        
        /// <summary>
        /// The roles repeat as employeeRole elements inside the employee, with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("employeeRole")]
        public auditfileCompanyEmployeeEmployeeRole[] employeeRole { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyEmployeeEmployeeRole {
        
        public string roleType { get; set; }
        
        public string roleTypeDesc { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyArticle {
        
        public string artID { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime dateOfEntry { get; set; }
        
        public string artGroupID { get; set; }
        
        public string artDesc { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyBasic {
        
        public string basicType { get; set; }
        
        public string basicID { get; set; }
        
        public string predefinedBasicID { get; set; }
        
        public string basicDesc { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocation {
        
        /// <summary>
        /// Arrays marked XmlElement, such as cashregister, event and cashtransaction, repeat their
        /// element once per item with no wrapper. A null array and an empty one both write nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cashregister")]
        public auditfileCompanyLocationCashregister[] cashregister { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregister {
        
        public string registerID { get; set; }
        
        /// <summary>
        /// The @ only lets the keyword serve as a property name; the element is written as event.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("event")]
        public auditfileCompanyLocationCashregisterEvent[] @event { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("cashtransaction")]
        public auditfileCompanyLocationCashregisterCashtransaction[] cashtransaction { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEvent {
        
        public string eventID { get; set; }
        
        public string eventType { get; set; }
        
        public string transID { get; set; }
        
        public string empID { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime eventDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime eventTime { get; set; }
        
        public string eventText { get; set; }
        
        /// <summary>
        /// A null eventReport is left out, so an event without a report carries only its own
        /// fields.
        /// </summary>
        public auditfileCompanyLocationCashregisterEventEventReport eventReport { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReport {
        
        public string reportID { get; set; }
        
        /// <summary>
        /// reportType has no Specified flag, so it is always written. An unset value is Item0,
        /// which appears as Z report.
        /// </summary>
        public auditfileCompanyLocationCashregisterEventEventReportReportType reportType { get; set; }
        
        public string companyIdent { get; set; }
        
        public string companyName { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime reportDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime reportTime { get; set; }
        
        public string registerID { get; set; }
        
        /// <summary>
        /// This is a single child element that wraps one amount; a null value leaves it out.
        /// </summary>
        public auditfileCompanyLocationCashregisterEventEventReportReportTotalCashSales reportTotalCashSales { get; set; }
        
        /// <summary>
        /// The wrapper is reportArtGroups, with one reportArtGroup element per item.
        /// reportEmpArtGroups, reportPayments, reportPayIns and reportPayOuts follow the same
        /// pattern.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("reportArtGroup", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportArtGroup[] reportArtGroups { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("reportEmpArtGroup", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportEmpArtGroup[] reportEmpArtGroups { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("reportPayment", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportPayment[] reportPayments { get; set; }
        
        public auditfileCompanyLocationCashregisterEventEventReportReportTip reportTip { get; set; }
        
        /// <summary>
        /// The wrapper element takes the property name reportCashSalesVat, while each item is named
        /// reportCashSaleVat, without the s.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("reportCashSaleVat", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportCashSaleVat[] reportCashSalesVat { get; set; }
        
        /// <summary>
        /// The decimals in the report have no Specified flag and are always written, so an unset
        /// amount appears as 0. Decimal keeps its scale, so 12.50m is written as 12.50.
        /// </summary>
        public decimal reportOpeningChangeFloat { get; set; }
        
        /// <summary>
        /// The fields ending in Num are strings and are left out when null, while the paired Amnt
        /// decimals are always written. A report with reportReceiptCopyNum null and
        /// reportReceiptCopyAmnt unset writes only reportReceiptCopyAmnt as 0.
        /// </summary>
        public string reportReceiptNum { get; set; }
        
        public string reportOpenCashBoxNum { get; set; }
        
        public string reportReceiptCopyNum { get; set; }
        
        public decimal reportReceiptCopyAmnt { get; set; }
        
        public string reportReceiptProformaNum { get; set; }
        
        public decimal reportReceiptProformaAmnt { get; set; }
        
        public string reportDiscountNum { get; set; }
        
        public decimal reportDiscountAmnt { get; set; }
        
        public string reportVoidTransNum { get; set; }
        
        public decimal reportVoidTransAmnt { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("reportPayIn", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportPayIn[] reportPayIns { get; set; }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("reportPayOut", IsNullable=false)]
        public auditfileCompanyLocationCashregisterEventEventReportReportPayOut[] reportPayOuts { get; set; }
        
        /// <summary>
        /// The three grand totals close the report. They are always written, and any left unset
        /// appear as 0.
        /// </summary>
        public decimal reportGrandTotalSales { get; set; }
        
        public decimal reportGrandTotalReturn { get; set; }
        
        public decimal reportGrandTotalSalesNet { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportTotalCashSales {
        
        public decimal totalCashSaleAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportArtGroup {
        
        public string artGroupID { get; set; }
        
        /// <summary>
        /// artGroupNum is a decimal, so a fractional value such as 1.5 is written as it is.
        /// </summary>
        public decimal artGroupNum { get; set; }
        
        public decimal artGroupAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportEmpArtGroup {
        
        public string empID { get; set; }
        
        public string artGroupID { get; set; }
        
        public decimal artGroupNum { get; set; }
        
        public decimal artGroupAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportPayment {
        
        public string paymentType { get; set; }
        
        public string paymentNum { get; set; }
        
        public decimal paymentAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportTip {
        
        public string tipNum { get; set; }
        
        public decimal tipAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportCashSaleVat {
        
        public string vatCode { get; set; }
        
        /// <summary>
        /// Here vatPerc has no Specified flag and is always written. In the transaction's vat and
        /// the line's vat it is gated by vatPercSpecified.
        /// </summary>
        public decimal vatPerc { get; set; }
        
        public decimal vatAmnt { get; set; }
        
        /// <summary>
        /// vatAmntTp is written only while vatAmntTpSpecified is true. XmlSerializer pairs a bool
        /// named after the property plus Specified with that property, and the XmlIgnore on the
        /// flag keeps the flag itself out of the output.
        /// </summary>
        public Debitcredittype vatAmntTp { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatAmntTpSpecified { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportPayIn {
        
        public string payInType { get; set; }
        
        public string payInNum { get; set; }
        
        public decimal payInAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterEventEventReportReportPayOut {
        
        public string payOutType { get; set; }
        
        public string payOutNum { get; set; }
        
        public decimal payOutAmnt { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransaction {
        
        /// <summary>
        /// nr and transID are separate string elements, and each is left out when null.
        /// </summary>
        public string nr { get; set; }
        
        public string transID { get; set; }
        
        public string transType { get; set; }
        
        public decimal transAmntIn { get; set; }
        
        public decimal transAmntEx { get; set; }
        
        /// <summary>
        /// Unlike the VAT types, amntTp has no Specified flag, so it is always written. An unset
        /// value is DT, the first Debitcredittype member.
        /// </summary>
        public Debitcredittype amntTp { get; set; }
        
        public string empID { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime transDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime transTime { get; set; }
        
        public string receiptNum { get; set; }
        
        public string receiptCopyNum { get; set; }
        
        /// <summary>
        /// The booleans are always present and written as true or false, so an unset flag writes
        /// false.
        /// </summary>
        public bool voidTransaction { get; set; }
        
        public bool trainingID { get; set; }
        
        /// <summary>
        /// Lines, VAT, discounts, raises and payments repeat directly inside the transaction in
        /// this order, and each array is left out when null. rounding, between raise and payment,
        /// is a single optional element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ctLine")]
        public auditfileCompanyLocationCashregisterCashtransactionCtLine[] ctLine { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("vat")]
        public auditfileCompanyLocationCashregisterCashtransactionVat[] vat { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("discount")]
        public auditfileCompanyLocationCashregisterCashtransactionDiscount[] discount { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("raise")]
        public auditfileCompanyLocationCashregisterCashtransactionRaise[] raise { get; set; }
        
        public auditfileCompanyLocationCashregisterCashtransactionRounding rounding { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("payment")]
        public auditfileCompanyLocationCashregisterCashtransactionPayment[] payment { get; set; }
        
        /// <summary>
        /// signature and keyVersion come last in the transaction, and a null value leaves the
        /// element out.
        /// </summary>
        public string signature { get; set; }
        
        public string keyVersion { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionVat {
        
        public string vatCode { get; set; }
        
        public decimal vatPerc { get; set; }
        
        /// <summary>
        /// vatPercSpecified, vatAmntTpSpecified and vatBasAmntSpecified each gate their own
        /// element. With all three false, a VAT block writes only vatCode and vatAmnt.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatPercSpecified { get; set; }
        
        public decimal vatAmnt { get; set; }
        
        public Debitcredittype vatAmntTp { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatAmntTpSpecified { get; set; }
        
        public decimal vatBasAmnt { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatBasAmntSpecified { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionDiscount {
        
        public string dscTp { get; set; }
        
        public decimal dscAmnt { get; set; }
        
        public string empID { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionRaise {
        
        public string raiseType { get; set; }
        
        public decimal raiseAmnt { get; set; }
        
        public string empID { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionRounding {
        
        /// <summary>
        /// roundingAmnt is written only when roundingAmntSpecified is true. A rounding object with
        /// roundingAmnt 0.20 and the flag false writes an empty rounding element.
        /// </summary>
        public decimal roundingAmnt { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool roundingAmntSpecified { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionCtLine {
        
        public string nr { get; set; }
        
        public string lineID { get; set; }
        
        public string lineType { get; set; }
        
        public string artGroupID { get; set; }
        
        public string artID { get; set; }
        
        /// <summary>
        /// qnt is skipped unless qntSpecified is true, so a line without a quantity writes no qnt
        /// element, even though the decimal defaults to 0.
        /// </summary>
        public decimal qnt { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool qntSpecified { get; set; }
        
        public decimal lineAmntIn { get; set; }
        
        public decimal lineAmntEx { get; set; }
        
        public Debitcredittype amntTp { get; set; }
        
        public string empID { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime lineDate { get; set; }
        
        /// <summary>
        /// lineDate and lineTime each have a flag, so a line may carry neither, one or both. The
        /// transaction's own transDate and transTime have no flag and are always written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lineDateSpecified { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="time")]
        public System.DateTime lineTime { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lineTimeSpecified { get; set; }
        
        /// <summary>
        /// On a line VAT is one optional element; on the transaction it is a repeated vat element,
        /// one per item.
        /// </summary>
        public auditfileCompanyLocationCashregisterCashtransactionCtLineVat vat { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("discount")]
        public auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount[] discount { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionCtLineVat {
        
        public string vatCode { get; set; }
        
        public decimal vatPerc { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatPercSpecified { get; set; }
        
        public decimal vatAmnt { get; set; }
        
        public Debitcredittype vatAmntTp { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatAmntTpSpecified { get; set; }
        
        public decimal vatBasAmnt { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vatBasAmntSpecified { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public partial class auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount {
        
        public string dscTp { get; set; }
        
        public decimal dscAmnt { get; set; }
        
        public string empID { get; set; }
    }
    
    /// <summary>
    /// Item0 and Item1 are C# names only. XmlEnum writes them as Z report and X report, and reading
    /// any other text throws.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public enum auditfileCompanyLocationCashregisterEventEventReportReportType {
        
        /// <remarks>Z report.</remarks>
        [System.Xml.Serialization.XmlEnumAttribute("Z report")]
        Item0,
        
        /// <remarks>X report.</remarks>
        [System.Xml.Serialization.XmlEnumAttribute("X report")]
        Item1,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public enum Debitcredittype {
        
        /// <summary>
        /// Debitcredittype is written by name, DT or CT. DT = 0 is the value of every unset
        /// property of this type.
        /// </summary>
        DT,
        
        CT,
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:StandardAuditFile-Taxation-CashRegister:NO")]
    public enum Countrycode {
        
        /// <summary>
        /// NO is the only member and has the value 0, so every Countrycode property is NO by
        /// default.
        /// </summary>
        NO,
    }
}
