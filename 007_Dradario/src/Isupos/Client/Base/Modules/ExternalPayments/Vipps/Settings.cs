/*
 * Exposes the payment integration settings as static properties, reading and writing them through
 * Cashier.GetSetting and SetSetting with a default when the key has no value. Display decisions
 * are derived from two inputs: whether the current user is a self-service cashier and whether the
 * "UseSecondaryMonitor" setting is on. ShowProgressDialog feeds UseEmbeddedHTML, the dialog's
 * cancel button and the QR page links, and QrCodeScreen picks the monitor.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Receipt;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	public class Settings
	{
		public enum QrDisplayMonitor
		{
			Primary,
			Secondary
		}

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

		public static PreferedIdMethodType PreferedIdMethod
		{
			get
			{
				// Falls back to QR code when no preference is stored.
				var defaultValue = PreferedIdMethodType.QrCode;
				return Cashier.GetSetting("Integration.Vipps.PreferedIdMethod", defaultValue);
			}
			set
			{
				Cashier.SetSetting("Integration.Vipps.PreferedIdMethod", value);
			}
		}

		public static ReceiptPaymentEnum? MappedTo
		{
			get => (ReceiptPaymentEnum?)Cashier.GetSetting("Integration.Vipps.Payment");
			set => Cashier.SetSetting("Integration.Vipps.Payment", value);
		}

		/// <summary>
		/// Returns the primary screen for self-service or when the secondary monitor is off. With
		/// exactly two screens it returns the non-primary one, and with fewer than two it returns
		/// null. With three or more, "SecondaryMonitorNumber" (default 1) is used as an index into
		/// AllScreens. For example, setting 2 on three screens returns AllScreens[2] unless it is
		/// primary, in which case it returns null; an index outside the array throws, is logged and
		/// gives null.
		/// </summary>
		public static Screen QrCodeScreen
		{
			get
			{
				// Common for both approaches is that the self service machines always uses only the primary monitor
				var cashier = Cashier.DS.CurrentUser;
				var displays = Screen.AllScreens;
				var useSecondaryMonitor = UseSecondaryMonitor;
				if ((cashier?.IsSelfService ?? false) || !useSecondaryMonitor)
				{
					return Screen.PrimaryScreen;
				}

				// Two monitors and the secondary one is single only, we will only allow a single one to be used as secondary
				if (displays.Length == 2)
				{
					return displays.FirstOrDefault(e => !e.Primary);
				}
				// Three monitors or more we will use the settings for which to display on
				if (displays.Length <= 2)
				{
					return null;
				}

				var montorId = Cashier.GetSetting("SecondaryMonitorNumber", 1);
				try
				{
					if (montorId > 0 || montorId < displays.Length)
					{
						if (!displays[montorId].Primary)
						{
							return displays[montorId];
						}
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
				return null;
			}
		}

		public static int QrCodeSize
		{
			get => Cashier.GetSetting("Integration.Vipps.QrCode.Size", 200);
			set => Cashier.SetSetting("Integration.Vipps.QrCode.Size", value);
		}

		public static string QrCodeHeaderText
		{
			get => Cashier.GetSetting("Integration.Vipps.QrCode.Header.Text", "Skann denne koden for å betale med Vipps");
			set => Cashier.SetSetting("Integration.Vipps.QrCode.Header.Text", value);
		}

		public static string QrCodeFooterText
		{
			get => Cashier.GetSetting("Integration.Vipps.QrCode.Footer.Text", "");
			set => Cashier.SetSetting("Integration.Vipps.QrCode.Footer.Text", value);
		}

		public static int QrCodeHeaderSize
		{
			get => Cashier.GetSetting("Integration.Vipps.QrCode.Header.Size", 18);
			set => Cashier.SetSetting("Integration.Vipps.QrCode.Header.Size", value);
		}

		public static int QrCodeFooterSize
		{
			get => Cashier.GetSetting("Integration.Vipps.QrCode.Footer.Size", 14);
			set => Cashier.SetSetting("Integration.Vipps.QrCode.Footer.Size", value);
		}

		/// <summary>
		/// False only when the current user is self-service; with no current user, or any other
		/// user, it is true.
		/// </summary>
		public static bool ShowProgressDialog
		{
			get
			{
				var showProgress = true;
				var cashier = Cashier.DS.CurrentUser;
				var useSecondaryMonitor = UseSecondaryMonitor;
				if (cashier?.IsSelfService ?? false)
				{
					showProgress = false;
				}
				else if (useSecondaryMonitor)
				{
					showProgress = true;
				}

				return showProgress;
			}
		}

		public static bool UseEmbeddedHTML
		{
			// A missing current user counts as self-service here, so the result is false. For a
			// known non-self-service user ShowProgressDialog is true, so the result is true.
			get => !(Cashier.DS.CurrentUser?.IsSelfService ?? true) && ShowProgressDialog;
		}

		public static bool ShowQrCodeOnExtenalDisplay => UseSecondaryMonitor;

		private static bool UseSecondaryMonitor => Cashier.GetSetting<bool>("UseSecondaryMonitor", false);

		public static string NumPadHeaderText
		{
			get => Cashier.GetSetting("Integration.Vipps.NumPad.Header.Text", "Skriv inn telefonnummeret ditt for å betale med Vipps");
			set => Cashier.SetSetting("Integration.Vipps.NumPad.Header.Text", value);
		}

		public static string NumPadFooterText
		{
			get => Cashier.GetSetting("Integration.Vipps.NumPad.Footer.Text", "");
			set => Cashier.SetSetting("Integration.Vipps.NumPad.Footer.Text", value);
		}

		/// <summary>
		/// Reads default to a 30 px header and 14 px footer for the phone-number pad.
		/// </summary>
		public static int NumPadHeaderSize
		{
			get => Cashier.GetSetting("Integration.Vipps.NumPad.Header.Size", 30);
			set => Cashier.SetSetting("Integration.Vipps.NumPad.Header.size", value);
		}

		public static int NumPadFooterSize
		{
			get => Cashier.GetSetting("Integration.Vipps.NumPad.Footer.Size", 14);
			set => Cashier.SetSetting("Integration.Vipps.NumPad.Footer.Size", value);
		}
	}
}
