/*
 * Exposes self-service options as static properties grouped in nested classes. Each getter reads a
 * keyed value through Cashier.GetSetting with a fallback, and each setter writes it back through
 * Cashier.SetSetting. The keys follow a dotted SelfService.Group.Name pattern, except the receipt
 * prompt, which uses the shared AskToPrintReceipt key. Nothing is cached in these classes, so
 * every get calls GetSetting again. ValueCardPaymentEnabled also depends on the UserInterface
 * setting.
 */
namespace Dradario.Isupos.Client.Base.Modules.SelfService
{
    public class Settings
    {
        public enum UserInterfaceStyle
        {
            Legacy = 0,
            New = 1,
        }

        /// <summary>
        /// New is passed as the fallback. Setting Legacy also forces
        /// ValueCard.ValueCardPaymentEnabled to read false.
        /// </summary>
        public static UserInterfaceStyle UserInterface
        {
            get
            {
                return Cashier.GetSetting<UserInterfaceStyle>("SelfService.UserInterface", UserInterfaceStyle.New);
            }

            set
            {
                Cashier.SetSetting("SelfService.UserInterface", value);
            }
        }

        /// <summary>
        /// Read by Manager.AutoLoginUser, which needs Enabled to be true and Username to be
        /// non-blank before it looks up a user.
        /// </summary>
        public class AutoLogin
        {
            public static bool Enabled
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.AutoLogin.Enabled", false);
                }

                set
                {
                    Cashier.SetSetting("SelfService.AutoLogin.Enabled", value);
                }
            }

            /// <summary>
            /// Null is the fallback, and Manager treats null like a blank name, so auto-login stays
            /// off until a name is stored.
            /// </summary>
            public static string Username
            {
                get
                {
                    return Cashier.GetSetting<string>("SelfService.AutoLogin.Username", null);
                }

                set
                {
                    Cashier.SetSetting("SelfService.AutoLogin.Username", value);
                }
            }
        }

        public class Display
        {
            public enum DisplayOrientationStyle
            {
                Landscape = 0,
                Portrait = 1,
            }

            public enum DisplayResolution
            {
                Small = 0,
                Medium = 1,
                Large = 2,
                CustomZoomLevel = 3,
            }

            /// <summary>
            /// Read by Manager.Initialize.Login to decide whether a self-service login makes the
            /// window borderless and maximized.
            /// </summary>
            public static bool Fullscreen
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Display.Fullscreen", false);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.Fullscreen", value);
                }
            }

            /// <summary>
            /// Landscape is the fallback. The key ends in Display.Orientation, not
            /// DisplayOrientation, so code reading the raw setting must use that key.
            /// </summary>
            public static DisplayOrientationStyle DisplayOrientation
            {
                get
                {
                    return Cashier.GetSetting<DisplayOrientationStyle>("SelfService.Display.Orientation", DisplayOrientationStyle.Landscape);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.Orientation", value);
                }
            }

            /// <summary>
            /// Medium is the fallback value passed to GetSetting.
            /// </summary>
            public static Display.DisplayResolution Resolution
            {
                get
                {
                    return Cashier.GetSetting<Display.DisplayResolution>("SelfService.Display.Resolution", Display.DisplayResolution.Medium);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.Resolution", value);
                }
            }

            /// <summary>
            /// Stored exactly as given with 150 as the fallback; this class applies no bounds to
            /// the value.
            /// </summary>
            public static float CustomZoomLevel
            {
                get
                {
                    return Cashier.GetSetting<float>("SelfService.Display.CustomZoomLevel", 150f);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.CustomZoomLevel", value);
                }
            }

            public static bool ReverseLayout
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Display.ReverseLayout", false);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.ReverseLayout", value);
                }
            }

            /// <summary>
            /// Fallback 70; like CustomZoomLevel, the value is stored as given without bounds.
            /// </summary>
            public static float QuickButtonArea
            {
                get
                {
                    return Cashier.GetSetting<float>("SelfService.Display.QuickButtonArea", 70f);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.QuickButtonArea", value);
                }
            }

            /// <summary>
            /// ZoomButtons and HelpIconVisible both fall back to true, unlike most flags in this
            /// class, which fall back to false.
            /// </summary>
            public static bool ZoomButtons
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Display.ZoomButtons", true);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.ZoomButtons", value);
                }
            }

            public static bool HelpIconVisible
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Display.HelpIconVisible", true);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.HelpIconVisible", value);
                }
            }

            /// <summary>
            /// Null is passed as the fallback, so a reader gets null until an alternative has been
            /// stored.
            /// </summary>
            public static string AlternativeHelpUrl
            {
                get
                {
                    return Cashier.GetSetting<string>("SelfService.Display.AlternativeHelpUrl", null);
                }

                set
                {
                    Cashier.SetSetting("SelfService.Display.AlternativeHelpUrl", value);
                }
            }
        }

        public class Receipt
        {
            /// <summary>
            /// Uses the key AskToPrintReceipt without the SelfService prefix, so it reads and
            /// writes the same setting as any other code that uses that key.
            /// </summary>
            public static bool AskForReceipt
            {
                get
                {
                    return Cashier.GetSetting<bool>("AskToPrintReceipt", false);
                }

                set
                {
                    Cashier.SetSetting("AskToPrintReceipt", value);
                }
            }

            /// <summary>
            /// E-mail and SMS receipts use separate keys, and both fall back to false.
            /// </summary>
            public static bool EmailReceiptEnable
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Receipt.EmailReceipt", false);
                }
                set
                {
                    Cashier.SetSetting("SelfService.Receipt.EmailReceipt", value);
                }

            }
            public static bool SMSReceiptEnable
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.Receipt.SMSReceipt", false);
                }
                set
                {
                    Cashier.SetSetting("SelfService.Receipt.SMSReceipt", value);
                }
            }
        }

        public class AutomaticCancel
        {
            /// <summary>
            /// Falls back to true, so automatic cancel is on unless it is switched off explicitly.
            /// </summary>
            public static bool Enabled
            {
                get
                {
                    return Cashier.GetSetting<bool>("SelfService.AutomaticCancel.Enabled", true);
                }

                set
                {
                    Cashier.SetSetting("SelfService.AutomaticCancel.Enabled", value);
                }
            }

            /// <summary>
            /// Integer with fallback 30, stored as given with no bounds applied here.
            /// </summary>
            public static int InactivityTimeout
            {
                get
                {
                    return Cashier.GetSetting<int>("SelfService.AutomaticCancel.InactivityTimeout", 30);
                }

                set
                {
                    Cashier.SetSetting("SelfService.AutomaticCancel.InactivityTimeout", value);
                }
            }

            /// <summary>
            /// Integer with fallback 10, likewise stored without bounds.
            /// </summary>
            public static int ConfirmationTimeout
            {
                get
                {
                    return Cashier.GetSetting<int>("SelfService.AutomaticCancel.ConfirmationTimeout", 10);
                }

                set
                {
                    Cashier.SetSetting("SelfService.AutomaticCancel.ConfirmationTimeout", value);
                }
            }
        }

        public class ValueCard
        {
            public static bool ValueCardPaymentEnabled
            {
                get
                {
                    // Under the Legacy interface this reads false whatever is stored. The setter
                    // still writes the value, so a value stored under Legacy takes effect once
                    // UserInterface becomes New.
                    if (UserInterface == UserInterfaceStyle.Legacy)
                        return false;
                    return Cashier.GetSetting<bool>("SelfService.ValueCard.PaymentEnable", false);
                }

                set
                {
                    Cashier.SetSetting("SelfService.ValueCard.PaymentEnable", value);
                }
            }
        }
    }
}
