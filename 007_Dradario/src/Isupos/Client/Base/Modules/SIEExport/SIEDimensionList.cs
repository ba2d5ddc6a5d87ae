/*
 * A list of dimensions whose definition text joins each dimension's block in list order;
 * GetAllSIEObjects flattens every dimension's objects into a new list, dimension by dimension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEDimensionList : List<SIEDimension>
	{
		public new void Add(SIEDimension entry)
		{
			base.Add(entry);
		}

		public string ToDefinitionString()
		{
			StringBuilder sb = new StringBuilder();
			this.ForEach(x => sb.Append(x.ToDefinitionString()));
			return sb.ToString();
		}

		public List<SIEObject> GetAllSIEObjects()
		{
			List<SIEObject> objects = new List<SIEObject>();
			this.ForEach(x => x.SIEObjects.ForEach(y => objects.Add(y)));
			return objects;
		}
	}
}
