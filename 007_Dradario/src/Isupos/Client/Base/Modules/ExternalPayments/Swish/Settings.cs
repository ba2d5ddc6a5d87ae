/*
 * Exposes the Swish payment module's configuration as static properties over the cashier's
 * key-value settings. Most properties read a key through Cashier.GetSetting with a fallback
 * default and write the same key back through SetSetting. Others are derived rather than stored:
 * QrCodeScreen picks the monitor for the QR code from the screen count, the user type and the
 * secondary-monitor settings. ShowProgressDialog and EmbedQrCodeInProgressDialog are also derived
 * from those inputs. EnableDebugMessage compares the central service address against a fixed host
 * list and gates both directions of DebugMessage.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using log4net;

using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish
{
	public class Settings
	{
		/// <summary>
		/// Written to only from the catch block in QrCodeScreen.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

		public enum QrDisplayMonitor : int
		{
			/// <summary>
			/// Primary is 0 and Secondary is 1.
			/// </summary>
			Primary = 0,
			Secondary
		}

		public static bool UseQrCode
		{
			get
			{
				return true;
			}
		}

		static bool __userQrCode
		{
			get
			{
				return Cashier.GetSetting<bool>("Integration.Swish.UseQrCode", false);
			}
		}

		public static bool CanUseQrCode
		{
			get
			{
				return true;
			}
		}

        public static Screen QrCodeScreen
		{
			get
			{
				var user = Cashier.DS.CurrentUser;
				var screens = Screen.AllScreens;
				bool useDualScreens = Cashier.GetSetting<bool>("UseSecondaryMonitor", false);

				// Self-service users, or terminals with the dual-monitor setting off, always get
				// the primary screen, whatever SecondaryMonitorNumber holds.
				if ((user?.IsSelfService ?? false) || !useDualScreens)
					return Screen.PrimaryScreen;

				// With exactly two screens the configured number is ignored and the first
				// non-primary screen is taken.
				if (screens.Length == 2)
					return screens.FirstOrDefault(e => !e.Primary);
				else if (screens.Length > 2) {
					// With three or more screens the setting is a zero-based index into
					// Screen.AllScreens; unset, it is 1, as the start presets it.
					int monitor = Cashier.GetSetting<int>("SecondaryMonitorNumber", 1);

					try {
						// The index must be in range and must not name the primary screen. For
						// example, with three screens a setting of 2 returns screens[2] if it is
						// not primary, while 0 or 5 falls through to null.
						if (monitor >= 0 && monitor < screens.Length) { // Monitor exists!
							if (!screens[monitor].Primary) // Is not primary!
								return screens[monitor];
						}
					}
					catch (Exception x) {
						log.Error(x);
					}
				}

				// Null is returned when dual monitors are on but only one screen exists, or when
				// the configured index is out of range or primary, so callers must handle a
				// missing screen.
				return null;
			}
		}

		public static ReceiptPaymentEnum? MappedTo
		{
			get
			{
				// The untyped setting is cast straight to the nullable enum, and the setter stores
				// the value under the same key.
				var paymentId = (ReceiptPaymentEnum?)Cashier.GetSetting("Integration.Swish.Payment");

				return paymentId;
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.Payment", value);
			}
		}

		public static int QrCodeSize
		{
			get
			{
				// The QR code size setting defaults to 200 when unset.
				return Cashier.GetSetting<int>("Integration.Swish.QrCode.Size", 200);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.QrCode.Size", value);
			}
		}

		public static string QrCodeHeaderText
		{
			get
			{
				return Cashier.GetSetting<string>("Integration.Swish.QrCode.Header.Text", "Scanna denna kod för att betala med Swish");
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.QrCode.Header.Text", value);
			}
		}

		public static string QrCodeFooterText
		{
			get
			{
				return Cashier.GetSetting<string>("Integration.Swish.QrCode.Footer.Text", "");
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.QrCode.Footer.Text", value);
			}
		}

		public static int QrCodeHeaderSize
		{
			get
			{
				return Cashier.GetSetting<int>("Integration.Swish.QrCode.Header.Size", 18);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.QrCode.Header.size", value);
			}
		}

		public static int QrCodeFooterSize
		{
			get
			{
				return Cashier.GetSetting<int>("Integration.Swish.QrCode.Footer.Size", 14);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.QrCode.Footer.Size", value);
			}
		}

		public static bool ShowProgressDialog
		{
			get
			{
				var show = true;

				// This is the same self-service test that forces QrCodeScreen to the primary
				// screen.
				if (Cashier.DS.CurrentUser?.IsSelfService ?? false)
					show = false;

				return show;
			}
		}

		public static bool EmbedQrCodeInProgressDialog
		{
			get
			{
				var show = true;

				// This reads the same UseSecondaryMonitor key that QrCodeScreen checks, and
				// embedding is turned off whenever that key is true.
				if (Cashier.GetSetting<bool>("UseSecondaryMonitor", false))
					show = false;

				return show;
			}
		}

		public static string DebugMessage
		{
			get
			{
				// When debug messages are disabled, reads return an empty string and writes are
				// dropped, so nothing is stored.
				if (!EnableDebugMessage)
					return "";

				return Cashier.GetSetting<string>("Integration.Swish.QrCode.DebugMessage", "");
			}
			set
			{
				if (!EnableDebugMessage)
					return;
				Cashier.SetSetting("Integration.Swish.QrCode.DebugMessage", value);
			}
		}

		public static bool EnableDebugMessage
		{
			get
			{
				// The address is lowercased so that the substring checks below ignore case, and a
				// match on any one fragment enables debug messages.
				var centralServiceUrl = Cashier.GetSetting<string>("CentralServiceUrl", "https://internal.posvendor.example").ToLower();

				if (
				    centralServiceUrl.Contains("test.apps.posvendor.example") ||
				    centralServiceUrl.Contains("test.apps.corp.posvendor.example") ||
				    centralServiceUrl.Contains("dev1.apps.posvendor.example") ||
				    centralServiceUrl.Contains("dev2.apps.posvendor.example") ||
				    centralServiceUrl.Contains("dev1.apps.corp.posvendor.example") ||
				    centralServiceUrl.Contains("dev2.apps.corp.posvendor.example") ||
				    centralServiceUrl.Contains("apps.1.dev.posvendor.example") ||
				    centralServiceUrl.Contains("apps.2.dev.posvendor.example") ||
				    centralServiceUrl.Contains("localhost")
				   )
					return true;

				return false;
			}
		}

		public static string NumPadHeaderText
		{
			get
			{
				return Cashier.GetSetting<string>("Integration.Swish.NumPad.Header.Text", "Ange ditt telefon nummer för att betala med Swish");
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.NumPad.Header.Text", value);
			}
		}

		public static string NumPadFooterText
		{
			get
			{
				return Cashier.GetSetting<string>("Integration.Swish.NumPad.Footer.Text", "");
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.NumPad.Footer.Text", value);
			}
		}

		public static int NumPadHeaderSize
		{
			get
			{
				return Cashier.GetSetting<int>("Integration.Swish.NumPad.Header.Size", 30);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.NumPad.Header.size", value);
			}
		}

		public static int NumPadFooterSize
		{
			get
			{
				return Cashier.GetSetting<int>("Integration.Swish.NumPad.Footer.Size", 14);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.NumPad.Footer.Size", value);
			}
		}

		public static PreferedIdMethodType PreferedIdMethod
		{
			get
			{
				// Because UseQrCode always returns true, the fallback here is always QrCode unless
				// a stored value overrides it.
				var defaultPreferedIdMethod = UseQrCode ? PreferedIdMethodType.QrCode : PreferedIdMethodType.PhoneNumber;
				return Cashier.GetSetting<PreferedIdMethodType>("Integration.Swish.PreferedIdMethod", defaultPreferedIdMethod);
			}
			set
			{
				Cashier.SetSetting("Integration.Swish.PreferedIdMethod", value);
			}
		}
	}
}
