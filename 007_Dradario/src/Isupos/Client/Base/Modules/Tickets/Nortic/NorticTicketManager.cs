/*
 * Shared manager that books tickets for an event through a dialog supplied by the host
 * application, then loads the resulting order. BookReservationTickets makes a fresh GUID tag,
 * builds a booking URL from the AppsTicketOrder credentials and hands the URL to
 * OpenTicketBookerDialog. Only an OK result leads to LoadTicketOrder, which fetches the order by
 * that tag while the cashier is locked. With no dialog callback set, booking does nothing.
 */
using Dradario.Isupos.Client.Base.Data.Settings;
using Dradario.Isupos.Client.Base.Modules.Orders;
using Dradario.Bribera.Translation;
using log4net;
using System;
using System.Reflection;
using System.Threading.Tasks;

using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.Tickets.Nortic
{
    public class NorticTicketManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Singleton
        
        /// <summary>
        /// Created once when the class is initialised; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static NorticTicketManager instance = new NorticTicketManager();
        public static NorticTicketManager Instance
        {
            get { return instance; }
        }

        private NorticTicketManager() { }

        #endregion

        /// <summary>
        /// Used to open the dialog for booking ticket reservations.
        /// The application has to publish a method that can open the dialog.
        /// </summary>
        public Func<string, DialogResult> OpenTicketBookerDialog { get; set; }

        public async Task BookReservationTickets(string eventId, TicketEventType eventType)
        {
            if (OpenTicketBookerDialog != null)
            {
                // The same tag goes into the URL and into the later fetch, which links the order
                // made in the dialog to this call.
                var tag = Guid.NewGuid().ToString();
                var url = this.GetBookerUrl(tag, eventId, eventType);
                log.DebugFormat($"Spanning Ticket Booking dialog for event: {eventId} with tag: " + tag);
                // The dialog callback runs synchronously; the await happens only after it returns.
                var result = OpenTicketBookerDialog(url);

                if(result == DialogResult.OK)
                {
                    // The bool from LoadTicketOrder is not used here. An exception from the fetch
                    // reaches the caller after the cashier has been unlocked.
                    await LoadTicketOrder(tag, eventType);

                    log.DebugFormat($"Ticket Booking dialog closed with result: {result} and we expect a TickerOrder has been created.");
                }
                else
                {
                    log.DebugFormat($"Ticket Booking dialog closed with result: {result}. No futher action taken.");
                }
            }
        }

        private string GetBookerUrl(string tag, string eventId, TicketEventType eventType)
        {
            // Travel events use the travel path with no event id, and every other type uses the
            // show path with eventId. The credentials' Password is sent as api_key, and a null
            // Credentials leaves the endpoint and key empty.
            var travelUrl = Cashier.AppsTicketOrder.Credentials?.Endpoint + "/cashier/travel/?api_key=" + Cashier.AppsTicketOrder.Credentials?.Password + "&tag=" + tag;
            if (eventType != TicketEventType.NorticTravel)
            {
                return Cashier.AppsTicketOrder.Credentials?.Endpoint + "/cashier/show/" + eventId + "?api_key=" + Cashier.AppsTicketOrder.Credentials?.Password + "&tag=" + tag;
            }
            return travelUrl;
        }

        /// <summary>
        /// The cashier is locked and a wait message shown while the order is fetched; if the fetch
        /// throws, both are still released.
        /// </summary>
        private async Task<bool> LoadTicketOrder(string tag, TicketEventType eventType)
        {
            Cashier.Lock(0);

            Cashier.UI.PleaseWait(Manager.Tr("Hämtar biljettorder"));

            try
            {
                bool result = await TicketOrderManager.AddReservationOrderToReceipt(tag, eventType);

                return result;
            }
            finally
            {
                Cashier.UI.PleaseDontWait();

                Cashier.Unlock(0);
            }
        }
    }
}
