/*
 * One object inside a dimension; its Dimension is stamped by SIEDimension.AddSIEObject and reset
 * to 0 on removal.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEObject
	{
		public int Dimension { get; set; }
		public string Number { get; set; }
		public string Description { get; set; }

		public override string ToString()
		{ 
			return String.Format("{0} ({1})", this.Number, this.Description);
		}

		public string ToDefinitionString()
		{ 
			return String.Format("#OBJEKT {0} \"{1}\" \"{2}\"", this.Dimension, this.Number, this.Description);
		}
	}
}
