using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EpasLoginRequestSaleSoftware
    {

        private string manufacturerIDField;

        private string applicationNameField;

        private string softwareVersionField;

        private string certificationCodeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ManufacturerID
        {
            get => this.manufacturerIDField;
            set => this.manufacturerIDField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ApplicationName
        {
            get => this.applicationNameField;
            set => this.applicationNameField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SoftwareVersion
        {
            get => this.softwareVersionField;
            set => this.softwareVersionField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CertificationCode
        {
            get => this.certificationCodeField;
            set => this.certificationCodeField = value;
        }
    }
}
