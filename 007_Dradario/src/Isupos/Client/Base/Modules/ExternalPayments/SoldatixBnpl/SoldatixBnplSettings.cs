/*
 * Reads and writes the Soldatix Bnpl integration settings through Cashier.GetSetting and
 * Cashier.SetSetting, each with a default returned when the key is unset. Two read-only properties
 * use the current user, the UseSecondaryMonitor flag and the attached screens to decide whether a
 * secondary monitor is usable and which screen should show the QR code. Both run the same
 * selection steps, so their answers agree only while those steps stay alike. All members are
 * static, and the logger is the only state the class holds.
 */
using System;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using FenviFen.Cashier;
using log4net;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    public class SoldatixBnplSettings
    {
        /// <summary>
        /// Specifies which type of payment option the applied Soldatix Bnpl option is mapped to. It can be null if the Soldatix Bnpl option is not set.
        /// </summary>
        public static ReceiptPaymentEnum? MappedTo
        {
            get => Cashier.GetSetting<ReceiptPaymentEnum?>("Integration.SoldatixBnpl.Payment", null);
            set => Cashier.SetSetting("Integration.SoldatixBnpl.Payment", value);
        }

        /// <summary>
        /// Used only to record exceptions thrown while a screen is picked by index.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public static bool CanUseSecondaryMonitor
        {
            get
            {
                var user = Cashier.DS.CurrentUser;

                var screens = Screen.AllScreens;

                var externalIsUsed = Cashier.GetSetting("UseSecondaryMonitor", false);

                // A self-service user, or a disabled UseSecondaryMonitor setting, rules out the
                // secondary monitor whatever screens are attached.
                if (user?.IsSelfService == true || !externalIsUsed)
                    return false;

                // With exactly two screens the result is true when one of them is not the primary.
                if (screens.Length == 2)
                {
                    return screens.Any(e => !e.Primary);
                }
                if (screens.Length > 2)
                {
                    // With more than two screens, SecondaryMonitorNumber (default 1) is a
                    // zero-based index into Screen.AllScreens, so with three screens and a value
                    // of 2 the third screen is checked.
                    var externalDisplay = Cashier.GetSetting("SecondaryMonitorNumber", 1);
                    // An index outside the array throws IndexOutOfRangeException, which is logged
                    // and ends in false.
                    try
                    {
                        if (externalDisplay > 0 || externalDisplay < screens.Length)
                        {
                            return !screens[externalDisplay].Primary;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }

                return false;
            }
        }

        public static Screen QrCodeScreen
        {
            // Repeats the steps of CanUseSecondaryMonitor but returns a screen, so a true there
            // corresponds to a non-primary screen here.
            get
            {
                var user = Cashier.DS.CurrentUser;

                var screens = Screen.AllScreens;

                var externalIsUsed = Cashier.GetSetting("UseSecondaryMonitor", false);

                if (user?.IsSelfService == true || !externalIsUsed)
                    return Screen.PrimaryScreen;

                if (screens.Length == 2)
                {
                    // With two screens this is the first one that is not the primary.
                    return screens.FirstOrDefault(e => !e.Primary);
                }
                else if (screens.Length > 2)
                {
                    var externalDisplay = Cashier.GetSetting("SecondaryMonitorNumber", 1);
                    try
                    {
                        if (externalDisplay > 0 || externalDisplay < screens.Length)
                        {
                            if (!screens[externalDisplay].Primary)
                            {
                                return screens[externalDisplay];
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
                // Every case without a usable non-primary screen, including a caught exception,
                // falls back to the primary screen.
                return Screen.PrimaryScreen;
            }
        }

        public static string PaymentName
        {
            // The default display name is used until a name is saved.
            get => Cashier.GetSetting("Integration.SoldatixBnpl.PaymentName", "Betala snare");
            set => Cashier.SetSetting("Integration.SoldatixBnpl.PaymentName", value);
        }

        public static CashierFeature CashierFeature
        {
            // While unset, each read builds a new disabled feature with empty product and short
            // names.
            get => Cashier.GetSetting("Integration.SoldatixBnpl.CashierFeature", new CashierFeature
            {
                IsEnabled = false,
                ProductName = "",
                ShortName = ""
            });
            set => Cashier.SetSetting("Integration.SoldatixBnpl.CashierFeature", value);
        }

        public static bool IsFPT644Handled
        {
            // A plain flag that stays false until it is set.
            get => Cashier.GetSetting<bool>("Integration.SoldatixBnpl.FPT644", false);
            set => Cashier.SetSetting("Integration.SoldatixBnpl.FPT644", value);
        }

        /// <summary>
        /// A fixed name that is not stored in the settings.
        /// </summary>
        public static string FPT644Name => $"Soldatix Faktura";
    }
}
