/*
 * Writes one SIE type 4 file: a fixed header naming the program, format, generation date and
 * company, followed by the single voucher held in Transactions.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	public class SIEExport
	{
		public const string Format = "PC8";
		public const string Flag = "0";
		public const string SieType = "4";
		public const string ProgramName = "LorbeDor Kassa";
		/// <summary>
		/// en-US formatting gives amounts a dot as decimal separator whatever the machine culture.
		/// </summary>
		public static readonly NumberFormatInfo NumberFormat = new CultureInfo("en-US", false).NumberFormat;

		public SIEObjectConfig ObjectConfig { get; set; }

		public string ProgramVersion
		{
			get { return Cashier.BootstrapVersionNumber; }
		}

		public string CompanyName
		{
			get { return Cashier.GetSettingString("CompanyName"); }
		}

		public SIETransEntryList Transactions { get; set; }

		/// <summary>
		/// Pushes the object config and serial into the transaction list so its rendering picks
		/// them up; a null transList throws here.
		/// </summary>
		public SIEExport(SIETransEntryList transList, SIEObjectConfig objectConfig, string serial)
		{
			Transactions = transList;
			ObjectConfig = objectConfig;
			transList.ObjectConfig = objectConfig;
			transList.Serial = serial;
		}

		public void ExportFile(string filename)
		{
			// The text is written as PC8 (code page 437), so characters outside that set cannot be stored
			// as they are.
			using (StreamWriter sw = new StreamWriter(File.Open(filename, FileMode.Create), Encoding.GetEncoding(437)))
			{
				sw.Write(this.ToString());
			}
		}

		/// <summary>
		/// #GEN takes the current date in yyyyMMdd form, and dimension definitions are appended
		/// only when SIEObjectConfig.PrintConfig is true.
		/// </summary>
		protected string FileHeader
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("#FLAGGA 0");
				sb.AppendFormat("#PROGRAM \"{0}\" {1}{2}", ProgramName, this.ProgramVersion, Environment.NewLine);
				sb.AppendLine("#FORMAT PC8");
				sb.AppendFormat("#GEN {0:yyyyMMdd}{1}", DateTime.Now, Environment.NewLine);
				sb.AppendLine("#SIETYP 4");
				sb.AppendFormat("#FNAMN \"{0}\"{1}", CompanyName, Environment.NewLine);
				
				if (SIEObjectConfig.PrintConfig)
					sb.Append(ObjectConfig.Dimensions.ToDefinitionString());
				
				return sb.ToString();
			}
		}

		/// <summary>
		/// The header is rebuilt on every call, so #GEN reflects when the text is produced.
		/// </summary>
		public string ToString()
		{ 
			return FileHeader + Transactions.ToString();
		}
	}
}
