using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EpasLoginRequest
    {
        private System.DateTime dateTimeField;

        private EpasLoginRequestSaleSoftware saleSoftwareField;

        private EpasLoginRequestConfigData configDataField;

        private string operatorLanguageField;

        private string operatorIDField;

        private string shiftNumberField;

        private string pOISerialNumberField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime DateTime
        {
            get => this.dateTimeField;
            set => this.dateTimeField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpasLoginRequestSaleSoftware SaleSoftware
        {
            get => this.saleSoftwareField;
            set => this.saleSoftwareField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpasLoginRequestConfigData ConfigData
        {
            get => this.configDataField;
            set => this.configDataField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorLanguage
        {
            get => this.operatorLanguageField;
            set => this.operatorLanguageField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorID
        {
            get => this.operatorIDField;
            set => this.operatorIDField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ShiftNumber
        {
            get => this.shiftNumberField;
            set => this.shiftNumberField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string POISerialNumber
        {
            get => this.pOISerialNumberField;
            set => this.pOISerialNumberField = value;
        }
    }
}
