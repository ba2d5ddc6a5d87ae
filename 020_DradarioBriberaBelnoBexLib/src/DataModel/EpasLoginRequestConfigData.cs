using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EpasLoginRequestConfigData
    {

        private string txnHostAddressField;

        private string configHostAddressField;

        private string configFileField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TxnHostAddress
        {
            get => this.txnHostAddressField;
            set => this.txnHostAddressField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConfigHostAddress
        {
            get => this.configHostAddressField;
            set => this.configHostAddressField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConfigFile
        {
            get => this.configFileField;
            set => this.configFileField = value;
        }
    }
}
