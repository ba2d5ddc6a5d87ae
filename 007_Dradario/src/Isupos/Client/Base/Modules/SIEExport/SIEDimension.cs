/*
 * Groups SIE objects under one numbered dimension and writes them as a #DIM line followed by one
 * #OBJEKT line per object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEDimension
	{
		public int Number { get; set; }
		public string Description { get; set; }
		public List<SIEObject> SIEObjects { get; set; }

		public SIEDimension()
		{
			SIEObjects = new List<SIEObject>();
			Number = 0;
			Description = "";
		}

		public SIEDimension(string serializedString)
		{
			SIEObjects = new List<SIEObject>();
		}

		/// <summary>
		/// Object numbers stay unique within a dimension: an existing object with the same Number
		/// is removed first, and the new one is stamped with this dimension's Number and appended
		/// at the end.
		/// </summary>
		public void AddSIEObject(SIEObject obj)
		{
			if (SIEObjects.Count(x => x.Number == obj.Number) != 0) RemoveSIEObject(obj.Number);
			obj.Dimension = Number;
			SIEObjects.Add(obj);
		}

		public void AddSIEObject(string number, string description)
		{
			SIEObject obj = new SIEObject();
			obj.Number = number;
			obj.Description = description;
			AddSIEObject(obj);
		}

		/// <summary>
		/// Resets Dimension to 0 before removing, so a detached object no longer claims this
		/// dimension; removal matches by reference.
		/// </summary>
		public void RemoveSIEObject(SIEObject obj)
		{
			obj.Dimension = 0;
			SIEObjects.Remove(obj);
		}

		public void RemoveSIEObject(string number)
		{
			if (SIEObjects.Count(x => x.Number == number) == 0) return;
			SIEObject toRemove = SIEObjects.Find(x => x.Number == number);
			RemoveSIEObject(toRemove);
		}

		public override string ToString()
		{
			return String.Format("{0} ({1})", Number, Description);
		}

		/// <summary>
		/// For dimension 1 "Store" holding object "10" "Main", this gives #DIM 1 "Store" and then
		/// #OBJEKT 1 "10" "Main", each on its own line.
		/// </summary>
		public string ToDefinitionString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("#DIM {0} \"{1}\"{2}", Number, Description, Environment.NewLine);
			SIEObjects.ForEach(x => sb.AppendLine(x.ToDefinitionString()));

			return sb.ToString();
		}
	}
}
