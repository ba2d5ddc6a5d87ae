/*
 * Links an account to an SIE object and renders that object's dimension and number as two quoted
 * fields; Object must be set.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEAccountObject
    {
        public string Account { get; set; }
        public SIEObject Object { get; set; }

        public string ToTransString()
        {
            return string.Format("\"{0}\" \"{1}\"", this.Object.Dimension, this.Object.Number);
        }
    }
}
