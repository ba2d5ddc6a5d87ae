/*
 * Holds the export's dimensions and the mapping from accounts to objects that the #TRANS rows draw
 * on.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEObjectConfig
	{
		private const string CONFIG_SETTING_KEY = "SIEObjectConfig";
		private const string PRINT_CONFIG_KEY = "SIEPrintConfig";

		public SIEDimensionList Dimensions { get; set; }
		public SIEAccountObjectMapping AccountMapping { get; set; }

		/// <summary>
		/// Both members start empty rather than null, so dimension output and object lookups work
		/// before anything is configured.
		/// </summary>
		public SIEObjectConfig()
		{
			this.Dimensions = new SIEDimensionList();
			this.AccountMapping = new SIEAccountObjectMapping();
		}

		public static SIEObjectConfig Load()
		{
			throw new NotImplementedException("Not yet...");
		}

		public static void Store(SIEAccountObjectMapping config)
		{
			throw new NotImplementedException("Not yet...");
		}

		public static bool PrintConfig
		{
			get
			{
				return false;
			}
			set
			{
				throw new NotImplementedException("Not yet...");
			}
		}
	}
}
