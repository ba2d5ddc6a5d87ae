/*
 * Picks the user for automatic login from settings. When a self-service user logs in and
 * fullscreen is configured, it makes the main window borderless and maximized, and it restores the
 * earlier look at logout. Login saves the window state in static properties that Logout reads
 * back, so Login must come first in each session. Both do nothing unless the current user is
 * self-service.
 */
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.User;

namespace Dradario.Isupos.Client.Base.Modules.SelfService
{
    public class Manager
    {
        /// <summary>
        /// Returns null unless auto-login is enabled, a username is set, and the stored user
        /// exists, is active and is self-service.
        /// </summary>
        public static UserEntry AutoLoginUser
        {
            get
            {
                UserEntry user = null;
                if (Settings.AutoLogin.Enabled && !string.IsNullOrWhiteSpace(Settings.AutoLogin.Username))
                {
                    UserEntry u = Cashier.DS.UserDatastore.GetUserEntry(Settings.AutoLogin.Username);
                    if (u != null && u.IsActive && u.IsSelfService)
                    {
                        user = u;
                    }
                }
                return user;
            }
        }

        public class Initialize
        {
            /// <summary>
            /// These are shared statics, so a second Login before Logout saves the already changed
            /// window state over the first one.
            /// </summary>
            private static FormBorderStyle orgBorderStyle
            {
                get;
                set;
            }

            private static FormWindowState orgWindowState
            {
                get;
                set;
            }


            public static void Login()
            {
                if (Cashier.DS?.CurrentUser?.IsSelfService != true)
                    return;

                orgBorderStyle = Cashier.UI.FormBorderStyle;
                orgWindowState = Cashier.UI.WindowState;

                // Nothing changes if the window is already borderless or already maximized.
                if (Settings.Display.Fullscreen && Cashier.UI.FormBorderStyle != FormBorderStyle.None && Cashier.UI.WindowState != FormWindowState.Maximized)
                {
                    Cashier.UI.FormBorderStyle = FormBorderStyle.None;
                    Cashier.UI.WindowState = FormWindowState.Maximized;
                }
            }

            public static void Logout()
            {
                if (Cashier.DS?.CurrentUser?.IsSelfService != true)
                    return;

                // Restores only when both the border style and the window state differ from the
                // saved values; if just one differs, nothing is restored.
                if (Cashier.UI.FormBorderStyle != orgBorderStyle && Cashier.UI.WindowState != orgWindowState)
                {
                    Cashier.UI.FormBorderStyle = orgBorderStyle;
                    Cashier.UI.WindowState = orgWindowState;
                }
            }
        }
    }
}
