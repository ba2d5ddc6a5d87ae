/*
 * Holds the posting rows of one SIE voucher and renders a #VER line, an opening brace, one #TRANS
 * line per nonzero row sorted by account number, and a closing brace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIETransEntryList : List<SIETransEntry>
	{
		public DateTime TransDate { get; set; }
		public string TransText { get; set; }
		public int VerificationNumber { get; set; }
		public string Serial { get; set; }
		public SIEObjectConfig ObjectConfig { get; set; }
		public string VerificationFormat { get; set; }

		/// <summary>
		/// Each Add supplies a fresh, empty ObjectConfig when none is set, so a config assigned
		/// before adding entries is kept.
		/// </summary>
		public new void Add(SIETransEntry entry)
		{
			base.Add(entry);
			ObjectConfig = ObjectConfig ?? new SIEObjectConfig();
		}

		public string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (VerificationFormat == null)
			{
				VerificationFormat = "{0}";
			}
			
			string verNum = "0";
			try 
			{
				// {0} stands for the verification number and {1} for the cashier number, so
				// "{1}-{0}" with 42 and cashier 3 gives "3-42"; a malformed format falls back to
				// the plain number.
				verNum = String.Format(VerificationFormat, VerificationNumber, UserLegal.CashierNumber);
			}
			catch 
			{
				verNum = VerificationNumber.ToString();
			}

			sb.AppendFormat("#VER \"{0}\" \"{1}\" {2:yyyyMMdd} \"{3}\"{4}{{{4}", this.Serial, verNum, this.TransDate, this.TransText, Environment.NewLine);
			SortedList<string, SIETransEntry> sortedList = new SortedList<string, SIETransEntry>();
			// SortedList.Add throws when two rows share an account number, so each account may
			// appear only once per voucher.
			this.ForEach(x => sortedList.Add(x.AccountNumber, x));
			
			foreach (SIETransEntry trans in sortedList.Values.Where(e => e.Amount != decimal.Zero))
                sb.AppendLine(trans.ToString(ObjectConfig));
			
			sb.AppendLine("}");

			return sb.ToString();
		}
	}
}
