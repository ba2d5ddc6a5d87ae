using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EpasPaymentRequestPaymentTransactionTransactionConditions
    {

        private bool allowChipXpressField;

        private bool allowChipXpressFieldSpecified;

        private bool waitCardRemovalField;

        private bool waitCardRemovalFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool AllowChipXpress
        {
            get => this.allowChipXpressField;
            set => this.allowChipXpressField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowChipXpressSpecified
        {
            get => this.allowChipXpressFieldSpecified;
            set => this.allowChipXpressFieldSpecified = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool WaitCardRemoval
        {
            get => this.waitCardRemovalField;
            set => this.waitCardRemovalField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WaitCardRemovalSpecified
        {
            get => this.waitCardRemovalFieldSpecified;
            set => this.waitCardRemovalFieldSpecified = value;
        }
    }
}
