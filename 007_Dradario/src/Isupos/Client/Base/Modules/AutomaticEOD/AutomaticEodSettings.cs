/*
 * Exposes the automatic end-of-day settings as static properties over Cashier's stored settings,
 * each with a default for when nothing is stored. Setting Enable reinitialises
 * AutomaticEODManager, but only when the stored value actually changes. IsInScope combines
 * AutoEODFrom and AutoEODTo into a daily time window and checks the current local time against it,
 * including windows that pass midnight. GraceTime and Frequency are not persisted.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.AutomaticEOD
{
    public  static class AutomaticEodSettings
    {
        /// <summary>
        /// Held only in memory; unlike the other properties it is not stored through Cashier
        /// settings.
        /// </summary>
        public static DateTime GraceTime { get; set; }

        public static bool Enable
        {
            get => Cashier.GetSetting("AutoEOD.Enable", false);
            set {

                var old = Cashier.GetSetting("AutoEOD.Enable", false);
                Cashier.SetSetting("AutoEOD.Enable", value);
                // The manager is reinitialised only on a real change, so writing the current value
                // again only stores it.
                if (old != value)
                {
                   AutomaticEODManager.Instance.Initialize();
                }

                }
        }

        public static DateTime AutoEODFrom
        {
            // Only the time of day is used, by IsInScope; the 1970 date part is ignored. The
            // default window runs from 03:00 to 05:00.
            get { return Cashier.GetSetting("AutoEOD.Window.From", new DateTime(1970, 01, 01, 3, 0, 0)); }
            set
            {
                var from = value;
                Cashier.SetSetting("AutoEOD.Window.From", from);
            }
        }
        public static DateTime AutoEODTo
        {
            get { return Cashier.GetSetting("AutoEOD.Window.To", new DateTime(1970, 01, 01, 5, 0, 0)); }
            set {
                var to = value;

                Cashier.SetSetting("AutoEOD.Window.To", to );
            }
        }

        public static bool Print
        {
            get { return Cashier.GetSetting("AutoEOD.Print", false); }
            set {
                Cashier.SetSetting("AutoEOD.Print", value);
            }
        }

        public static bool LogoutAfterEOD
        {
            get { return Cashier.GetSetting("AutoEOD.LogoutAfterEOD", false); }
            set { Cashier.SetSetting("AutoEOD.LogoutAfterEOD", value); }
        }

        public static bool LoggedOutRequired
        {
            get { return Cashier.GetSetting("AutoEOD.LoggedOutRequired", false); }
            set => Cashier.SetSetting("AutoEOD.LoggedOutRequired", value);
        }

        public static DateTime NextEODAfter
        {
            get { return Cashier.GetSetting("AutoEOD.NextAfter", new DateTime(1970, 01, 01, 5, 0, 0)); }
            set {
                Cashier.SetSetting("AutoEOD.NextAfter", value);
            }
        }


        public static bool IsInScope
        {
            get
            {
                var f = AutoEODFrom;
                var t = AutoEODTo;
                var now = DateTime.Now;
                // Both bounds are moved onto today using hour, minute and second only, so
                // milliseconds are dropped.
                var from = DateTime.Today.AddHours(f.Hour).AddMinutes(f.Minute).AddSeconds(f.Second);
                var to = DateTime.Today.AddHours(t.Hour).AddMinutes(t.Minute).AddSeconds(t.Second);
                // A window that passes midnight is shifted by one day. Example with From 22:00 and
                // To 02:00: at 23:30, to becomes tomorrow 02:00, so the time is in scope. At
                // 01:00, from becomes yesterday 22:00, so it is in scope. At 12:00, from becomes
                // yesterday 22:00 and to stays today 02:00, so it is out of scope.
                if (to < from)
                {
                    if (now >= from) to = to.AddDays(1);
                    else from = from.AddDays(-1);
                }
                // The window is half-open: From is inside and To is outside. Equal From and To
                // give an empty window.
                return (now >= from && now < to);
            }
        }

        /// <summary>
        /// Fixed value; no stored setting backs it.
        /// </summary>
        public static AutoEODFrequency Frequency => AutoEODFrequency.Daily;
    }
}
