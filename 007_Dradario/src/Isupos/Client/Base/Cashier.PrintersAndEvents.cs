using System;
using System.Linq;
using System.Collections.Generic;

using Dradario.Isupos.Client.ReceiptPrinting.v2.Model;
using Dradario.Isupos.Client.Base.Data.User;

namespace Dradario.Isupos.Client.Base
{
	internal class FloatInfo
	{
		public decimal flt;
		public decimal fltOrg;

		public FloatInfo(decimal flt, decimal fltOrg)
		{
			this.flt = flt;
			this.fltOrg = fltOrg;
		}
	}

	public partial class Cashier
	{
		/// <summary>
		/// Contains the printers for the receipt printing
		/// </summary>
		public static class ReceiptPrinter
		{
			/// <summary>
			/// Hämtar eller sätter typen av utskrift som ska göras för det primära kvittot. 
			/// </summary>
			/// <remarks>Gäller endast om användaren faktiskt har möjlighet att hantera kvittoskrivare av den specificerade typen.</remarks>
			public static PrinterType PrinterType1
			{
				set
				{ Cashier.SetSetting("Receipt.Printer.Type", value); }
				// A stored DocumentPrinter type falls back to SerialPort when document printing is
				// not allowed, so callers never see a type the current setup cannot use.
				get
				{
					PrinterType pt = GetSetting("Receipt.Printer.Type", PrinterType.SerialPort);
					if (pt == PrinterType.DocumentPrinter && !DocumentPrinterAllowed)
						pt = PrinterType.SerialPort;
					return pt;

				}
			}

			/// <summary>
			/// Hämtar eller sätter typen av utskrift som ska göras för det sekundära kvittot. 
			/// </summary>
			/// <remarks>Gäller endast om användaren faktiskt har möjlighet att hantera kvittoskrivare av den specificerade typen.</remarks>
			public static PrinterType PrinterType2
			{
				set
				{ Cashier.SetSetting("Receipt.Printer.Type2", value); }
				get
				{
					PrinterType pt = GetSetting("Receipt.Printer.Type2", PrinterType.SerialPort);
					if (pt == PrinterType.DocumentPrinter && !DocumentPrinterAllowed)
						pt = PrinterType.SerialPort;
					return pt;

				}
			}

			/// <summary>
			/// Namnet på kvittoskrivarens XPS-skrivardrivrutin (används om PrinterType.DocumentPrinter)
			/// </summary>
			public static string Name1
			{
				get { return GetSetting("ReceiptPrinterName", ""); }
				set { Cashier.SetSetting("ReceiptPrinterName", value); }
			}

			/// <summary>
			/// Namnet på kvittoskrivarens XPS-skrivardrivrutin (används om PrinterType.DocumentPrinter)
			/// </summary>
			public static string Name2
			{
				// Returns an empty name when document printing is not allowed, which makes the
				// secondary printer never count as usable in GetReceiptPrinter.
				get { return DocumentPrinterAllowed ? GetSetting("ReceiptPrinter2Name", "") : ""; }
				set { Cashier.SetSetting("ReceiptPrinter2Name", value); }
			}

			/// <summary>
			/// Namnet på rapportskrivarens XPS-skrivardrivrutin (används om setting Receipt.PrinterType=PrinterType.DocumentPrinter)
			/// </summary>
			public static string ReportPrinterName
			{
				get { return GetSetting("ReportPrinterName", ""); }
				set { Cashier.SetSetting("ReportPrinterName", value); }
			}

			/// <summary>
			/// Namnet på kvittot/rapportens logo på disk
			/// </summary>
			public static string LogoFilename
			{
				// Null when no logo has been set, so callers must handle a missing file name.
				get { return GetSetting<string>("ReceiptImageFile", null); }
				set { SetSetting("ReceiptImageFile", value); }
			}

			/// <summary>
			/// Max bredd på kvittobilden i millimeter. 
			/// </summary>
			public static float LogoMaxWidth
			{
				get { return GetSetting("ReceiptImageMaxWidth", (float)72); }
				set { SetSetting("ReceiptImageMaxWidth", value); }
			}

			/// <summary>
			/// Max höjd på kvittobilden i millimeter. 
			/// </summary>
			public static float LogoMaxHeight
			{
				get { return GetSetting("ReceiptImageMaxHeight", (float)30); }
				set { SetSetting("ReceiptImageMaxHeight", value); }
			}

			/// <summary>
			/// Max bredd på kvittobilden i hundradelar av tum
			/// </summary>
			public static float LogoMaxWidthDU { get { return GetSetting("ReceiptImageMaxWidth", (float)72) / 25.4f * 100; } }
			/// <summary>
			/// Max höjd på kvittobilden i hundradelar av tum. 
			/// </summary>
			public static float LogoMaxHeightDU { get { return GetSetting("ReceiptImageMaxHeight", (float)30) / 25.4f * 100; } }

			/// <summary>
			/// Sant om kundens namn ska skrivas ut i kvittot 
			/// </summary>
			public static bool PrintCustomerName
			{
				set { SetSetting("Receipt.Print.CustomerName", value); }
				get { return GetSetting<bool>("Receipt.Print.CustomerName", false); }
			}

			#region Functions

			public enum ReceiptPrinterAlternative
			{
				Normal,
				TakePrimary
			}

			public static PrinterInfo GetReceiptPrinter(
				ReceiptPrinterAlternative alternative = ReceiptPrinterAlternative.Normal)
			{
				//Returns receipt printers, the primary is first in the list
				var printers = GetReceiptPrinters();

				// A printer counts as usable only with a non-empty name that reports online; an
				// empty name is never queried.
				bool notNullAndOnline(PrinterInfo x) =>
					!string.IsNullOrEmpty(x.PrinterName) && Cashier.IsPrinterOnline(x.PrinterName);

				// With two usable printers the cashier picks one unless TakePrimary is asked for;
				// the register is locked while the dialog is open so no other action runs
				// meanwhile. The returned index refers to the two-entry list from
				// GetReceiptPrinters.
				if (alternative != ReceiptPrinterAlternative.TakePrimary && printers.Count(notNullAndOnline) > 1)
				{
					Cashier.Lock();
					var index = UI.ShowChooseReceiptPrinterDialog();
					Cashier.Unlock();
					return printers[index];
				}
				else if (printers.Any(notNullAndOnline))
				{
					// With one or no dialog, the first usable printer wins, so the primary is
					// preferred over the secondary whenever both qualify.
					return printers.First(notNullAndOnline);
				}
				else
					throw new Exception(Dradario.Bribera.Translation.Manager.Tr("Oväntat fel vid val av skrivare"));
			}

			/// <summary>
			/// Report printing always uses the document printer type, whatever the receipt printer
			/// types are set to.
			/// </summary>
			public static PrinterInfo GetReportPrinter()
			{
				return new PrinterInfo(PrinterType.DocumentPrinter, ReportPrinterName);
			}

			/// <summary>
			/// Determines if document printer is allowed with current settings and user
			/// </summary>
			public static bool DocumentPrinterAllowed
			{
				get
				{
					// Document printing is barred when the legal locale is "NO" or when ticket
					// ordering is enabled; a missing AppsTicketOrder counts as not enabled.
					return LocaleManager.Legal != "NO" &&
						Cashier.AppsTicketOrder?.IsEnabled != true;
				}
			}

			#endregion

			#region Private helper functions

			/// <summary>
			/// Gets the receipt printer list
			/// </summary>
			/// <returns>The receipt printer list</returns>
			private static PrinterInfo[] GetReceiptPrinters()
			{
				// Order matters: the primary printer must stay at index 0 because
				// GetReceiptPrinter takes the first usable entry and the choose dialog returns a
				// position in this array.
				return new PrinterInfo[]
				{
					new PrinterInfo(PrinterType1, Name1),
					new PrinterInfo(PrinterType2, Name2),
				};
			}

			#endregion
		}

		/// <summary>
		/// Contains the printers for the bong printing
		/// </summary>
		public class BongPrinter
		{
			#region User Properties

			/// <summary>
			/// Hämtar eller sätter vilken typ av bongskrivare som ska användas. 
			/// </summary>
			public static PrinterType PrinterType
			{
				set
				{ Cashier.SetSetting("Bong.Printer.Type", value); }
				get
				{ return GetSetting("Bong.Printer.Type", PrinterType.SerialPort); }
			}

			/// <summary>
			/// Namnet på bong skrivare 1
			/// </summary>
			public static string Name1
			{
				get { return GetSetting("VoucherPrinterName1", ""); }
				set { Cashier.SetSetting("VoucherPrinterName1", value); }
			}

			/// <summary>
			/// Namnet på bong skrivare 2
			/// </summary>
			public static string Name2
			{
				get { return GetSetting("VoucherPrinterName2", ""); }
				set { Cashier.SetSetting("VoucherPrinterName2", value); }
			}

			/// <summary>
			/// Namnet på bong skrivare 3
			/// </summary>
			public static string Name3
			{
				get { return GetSetting("VoucherPrinterName3", ""); }
				set { Cashier.SetSetting("VoucherPrinterName3", value); }
			}

			/// <summary>
			/// Namnet på bong skrivare 4
			/// </summary>
			public static string Name4
			{
				get { return GetSetting("VoucherPrinterName4", ""); }
				set { Cashier.SetSetting("VoucherPrinterName4", value); }
			}

			/// <summary>
			/// Namnet på bong skrivare 5
			/// </summary>
			public static string Name5
			{
				get { return GetSetting("VoucherPrinterName5", ""); }
				set { Cashier.SetSetting("VoucherPrinterName5", value); }
			}

			#endregion
		}

		public class PrinterInfo
		{
			public readonly PrinterType PrinterType;
			public readonly string PrinterName;

			public PrinterInfo(PrinterType printerType, string printerName)
			{
				PrinterType = printerType;
				PrinterName = printerName;
			}
		}
	}

	public class GetCurrentUserArgs : EventArgs
	{
		public UserEntry CurrentUser
		{
			// Read on each access, so the value follows the current user rather than the one at
			// construction time.
			get { return Cashier.DS.CurrentUser; }
		}
		public GetCurrentUserArgs() : base() { }
	}

	public class LockRegisterEventArgs : EventArgs
	{
		/// <summary>
		/// If variable LockLevel isn't sent in, then set lock level to 0
		/// </summary>
		public int LockLevel { get; set; }

		public LockRegisterEventArgs()
			: base()
		{
			LockLevel = 0;
		}

		public LockRegisterEventArgs(int level)
			: base()
		{
			LockLevel = level;
		}
	}

	/// <summary>
	/// Event arguments for login events
	/// </summary>
	public class LoginEventArgs : EventArgs
	{
		/// <summary>
		/// Constructing these arguments performs the login itself, so CurrentUser reflects the user
		/// after the attempt.
		/// </summary>
		public LoginEventArgs(String username, String password)
			: base()
		{
			Cashier.Login(username, password);
		}

		public UserEntry CurrentUser
		{
			get { return Cashier.DS.CurrentUser; }
		}
	}

	public class GitInfo
	{
		/// <summary>
		/// The build string strips spaces, dashes and colons from BuildTime, for example
		/// "2025-03-24 15:52:23" becomes "20250324155223".
		/// </summary>
		public static string Build { get { return $"3.3.0.7-release/3.3.0.7-0-e15f0cf9-{BuildTime.Replace(" ", "").Replace("-", "").Replace(":", "")}"; } }
		public static string ProductVersion { get { return "3.3.0.7-0-ge15f0cf9-dirty-20250324154721"; } }
		public static string Tag { get { return "3.3.0.7"; } }
		public static string BuildTime { get { return "2025-03-24 15:52:23"; } }
	}

	public class LogoutEventArgs : EventArgs
	{
		/// <summary>
		/// Constructing these arguments logs out, so CurrentUser reflects the state after logout.
		/// </summary>
		public LogoutEventArgs()
		{
			Cashier.Logout();
		}

		public UserEntry CurrentUser
		{
			get { return Cashier.DS.CurrentUser; }
		}
	}

	public class DocumentsDialogEventArgs : EventArgs
	{
		public List<CloseCentralV2OrderResponse> OrderResponseList { get; set; }

		public DocumentsDialogEventArgs()
		{
			this.OrderResponseList = new List<CloseCentralV2OrderResponse>();
		}

		public DocumentsDialogEventArgs(List<CloseCentralV2OrderResponse> orderResponseList)
		{
			// The list is kept as passed, so a null argument leaves OrderResponseList null, unlike
			// the parameterless constructor.
			this.OrderResponseList = orderResponseList;
		}
	}
}
