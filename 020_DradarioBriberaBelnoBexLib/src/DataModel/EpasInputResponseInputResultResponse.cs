using System.Xml.Serialization;

namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class EpasInputResponseInputResultResponse
    {

        private string resultField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Result
        {
            get => this.resultField;
            set => this.resultField = value;
        }
    }
}
