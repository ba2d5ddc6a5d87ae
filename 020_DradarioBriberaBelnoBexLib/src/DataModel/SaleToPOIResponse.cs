using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class SaleToPOIResponse
    {

        private SaleToPOIResponseMessageHeader messageHeaderField;

        //Mellansteg för att kunna specificera detta som ett element
        private EpasInputResponse itemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SaleToPOIResponseMessageHeader MessageHeader
        {
            get => this.messageHeaderField;
            set => this.messageHeaderField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("InputResponse", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpasInputResponse Item
        {
            get => this.itemField;
            set => this.itemField = value;
        }
    }
}
