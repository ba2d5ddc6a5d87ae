using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EpasPaymentRequestPaymentData
    {

        private PaymentTypeEnum paymentTypeField;

        private bool paymentTypeFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PaymentTypeEnum PaymentType
        {
            get => this.paymentTypeField;
            set => this.paymentTypeField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentTypeSpecified
        {
            get => this.paymentTypeFieldSpecified;
            set => this.paymentTypeFieldSpecified = value;
        }
    }
}
