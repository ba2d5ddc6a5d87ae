/*
 * Builds SIE type 4 export text for one voucher and writes it to a file. The voucher's text is a
 * fixed header (flag, program name and version, format, generation date, type and company name)
 * followed by a "#VER" block from TransEntryList_old. In that block each TransEntry_old renders
 * one "#TRANS" line. ToString joins header and transactions, and ExportFile writes that string to
 * disk. Program version and company name are read from Cashier when the text is built. The file is
 * encoded in code page 437, which matches the PC8 format tag in the header.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.Base.Modules
{
  /// <summary>
  /// Class for SIE4 export.
  /// </summary>
  public class SIEExport_old
  {
    public const string Format = "PC8";
    public const string Flag = "0";
    public const string SieType = "4";
    public const string ProgramName = "ISUPOS Kassa 3";

    public string ProgramVersion => Cashier.BootstrapVersionNumber;

    /// <summary>
    /// Uses the invariant "en-US" number format so amounts always use '.' as the decimal separator,
    /// whatever the machine culture is.
    /// </summary>
    public static readonly NumberFormatInfo NumberFormat = new CultureInfo("en-US", false).NumberFormat;

    public string CompanyName => Cashier.GetSettingString("CompanyName");

    public TransEntryList_old Transactions { get; set; }

    public SIEExport_old(TransEntryList_old transList)
    {
      Transactions = (transList);
    }

    /// <summary>
    /// Creates or overwrites the file. Disposing the StreamWriter also closes the underlying
    /// FileStream.
    /// </summary>
    public void ExportFile(string filename)
    {
      try
      {
        FileStream fs = File.Open(filename, FileMode.Create);
        // Code page 437 is the character set that "#FORMAT PC8" declares. On runtimes without
        // legacy code pages, GetEncoding(437) may throw.
        using (StreamWriter w = new StreamWriter(fs, Encoding.GetEncoding(437)))
        {
          w.Write(ToString());
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    protected string FileHeader
    {
      get
      {
        var sb = new StringBuilder();
        sb.AppendLine("#FLAGGA 0");
        sb.AppendFormat("#PROGRAM \"{0}\" {1}{2}", ProgramName, ProgramVersion, Environment.NewLine);
        sb.AppendLine("#FORMAT PC8");
        // Stamps the current local date as yyyyMMdd, so the output changes from one day to the
        // next.
        sb.AppendFormat("#GEN {0:yyyyMMdd}{1}", DateTime.Now, Environment.NewLine);
        sb.AppendLine("#SIETYP 4");
        sb.AppendFormat("#FNAMN \"{0}\"{1}", CompanyName, Environment.NewLine);

        return sb.ToString();
      }
    }

    public override string ToString()
    {
      // Transactions must be non-null here, or ToString throws.
      return (FileHeader + Transactions.ToString());
    }
  }

  public class TransEntry_old
  {
    public string AccountNumber { get; set; }
    public decimal Amount { get; set; }

    public override string ToString()
    {
      // The doubled braces produce a literal "{}" as an empty object list. For example, an Amount
      // of 1234.5 on account 3000 gives "   #TRANS 3000 {} 1234.50". Amounts are rounded to two
      // decimals.
      return string.Format("   #TRANS {0} {{}} {1}",
        AccountNumber, Amount.ToString("0.00", SIEExport_old.NumberFormat));
    }
  }

  public class TransEntryList_old : System.Collections.Generic.List<TransEntry_old>
  {
    public DateTime TransDate { get; set; }
    public string TransText { get; set; }

    public new void Add(TransEntry_old entry)
    {
      base.Add(entry);
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      // Writes "#VER", two empty quoted fields, the date and the quoted text, then a newline, then
      // "{" on its own line. Together with the closing "}" below, this wraps all entries in one
      // voucher block.
      sb.AppendFormat("#VER \"\" \"\" {0:yyyyMMdd} \"{1}\"{2}{{{2}",
        TransDate, TransText, Environment.NewLine);
      foreach (var entry in this)
      {
        sb.AppendLine(entry.ToString());
      }
      sb.AppendLine("}");

      return (sb.ToString());
    }
  }
}
