using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SaleToPOIResponseMessageHeader
    {

        private string messageClassField;

        private string messageCategoryField;

        private string messageTypeField;

        private string serviceIDField;

        private string deviceIDField;

        private string workstationIDField;

        private string pOIIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MessageClass
        {
            get => this.messageClassField;
            set => this.messageClassField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MessageCategory
        {
            get => this.messageCategoryField;
            set => this.messageCategoryField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MessageType
        {
            get => this.messageTypeField;
            set => this.messageTypeField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceID
        {
            get => this.serviceIDField;
            set => this.serviceIDField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DeviceID
        {
            get => this.deviceIDField;
            set => this.deviceIDField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string WorkstationID
        {
            get => this.workstationIDField;
            set => this.workstationIDField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string POIID
        {
            get => this.pOIIDField;
            set => this.pOIIDField = value;
        }
    }
}
