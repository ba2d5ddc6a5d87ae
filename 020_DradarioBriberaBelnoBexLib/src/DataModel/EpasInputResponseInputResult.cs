using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class EpasInputResponseInputResult
    {

        private EpasInputResponseInputResultResponse responseField;

        private EpasInputResponseInputResultInput inputField;

        private string deviceField;

        private string infoQualifyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpasInputResponseInputResultResponse Response
        {
            get => this.responseField;
            set => this.responseField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpasInputResponseInputResultInput Input
        {
            get => this.inputField;
            set => this.inputField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Device
        {
            get => this.deviceField;
            set => this.deviceField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InfoQualify
        {
            get => this.infoQualifyField;
            set => this.infoQualifyField = value;
        }
    }
}
