/*
 * Fronts several CleanCashControlBox instances, one per legal entity, keyed by dash-free org
 * number. SetupHub must run first: it records the main org number, sets the static cloud-type flag
 * that every box reads, creates the boxes and keeps the sub-legal connection list. Connect then
 * connects the main box and each sub-legal box. Receipt, id, status and report calls are routed by
 * currentLegal with the main box as fallback, while brand, flags and error display always go to
 * the main box. HubConnectionInformation carries each sub-legal org number and connection string.
 */
using FenviFen.Cashier;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.ControlBox
{
    public class CleanCashControlBoxHub : IControlBox
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keyed by dash-free org number and filled only by SetupHub.
        /// </summary>
        private Dictionary<string, CleanCashControlBox> ControlBoxes = new Dictionary<string, CleanCashControlBox>();

        public event EventHandler<EventArgs> ShowWaitDialog;
        public event EventHandler<EventArgs> HideWaitDialog;
        public event EventHandler<EventArgs> ShowHeartBeatErrorDialog;
        public event EventHandler<EventArgs> HideHeartBeatErrorDialog;
        public event EventHandler<EventArgs> RequestingApplicationCloseDown;

        public string MainOrgNumber { get; set; }
        public string PosSerialNumber { get; set; }
        public string CashierNumber { get; set; }

        /// <summary>
        /// Static, so the choice made by the last SetupHub applies to every CleanCashControlBox in
        /// the process.
        /// </summary>
        internal static bool UseTeldeLor { get; private set; }

        /// <summary>
        /// Must run before any other hub call. It creates one box for the main org number and one
        /// for each distinct sub-legal org number, and stores the list that Connect walks. The main
        /// box is added with Add, so a second call on the same hub throws because the key already
        /// exists.
        /// </summary>
        public void SetupHub(string MainLegalOrgNumber, List<HubConnectionInformation> subLegalConnectionInformation, bool useGreengGate = false)
        {

            MainOrgNumber = MainLegalOrgNumber.Replace("-", "");
            UseTeldeLor = useGreengGate;
            log.Debug("Setting up CleanCash hub");
            log.DebugFormat("- MainLegal {0}", MainOrgNumber);
            subLegalConnectionInformation.ForEach(e => log.DebugFormat("- SubLegal: {0}, ConnectionString: {1}", e.OrgNumber, e.ConnectionString));


            //Setup Controlboxes
            ControlBoxes.Add(MainOrgNumber, new CleanCashControlBox());
            subLegalConnectionInformation.ForEach(l =>
            {
                var orgNr = l.OrgNumber.Replace("-", "");
                // A repeated org number, including one equal to the main one, keeps the first box
                // and is only logged. The stored list still holds the repeat, so Connect connects
                // that box again with the later connection string.
                if (ControlBoxes.ContainsKey(orgNr) == false)
                    ControlBoxes.Add(orgNr, new CleanCashControlBox());
                else
                    log.ErrorFormat("Duplicate SSN found {0}.", l.OrgNumber);
            });


            SubLegalConnectionInformation = subLegalConnectionInformation;
        }


        public CleanCashControlBox GetControlBox(string orgNumber)
        {

            // Dashes are stripped before lookup, so 556677-8899 finds the box stored under
            // 5566778899.
            var orgNr = orgNumber.Replace("-", "");

            if (ControlBoxes.ContainsKey(orgNr))
                return ControlBoxes[orgNr];

            // An unknown org number falls back to the main box. The exception is thrown only when
            // the main box is missing too, which happens when SetupHub has not run.
            if (ControlBoxes.ContainsKey(MainOrgNumber))
                return ControlBoxes[MainOrgNumber];

            log.FatalFormat("Unable to find a controlbox for orgNo {0}!", MainOrgNumber);
            throw new ControlBox.ControlBoxException("Controlbox connection failure. Missing data for attached controlbox for orgNo " + MainOrgNumber + ".");
        }


        public List<HubConnectionInformation> SubLegalConnectionInformation { get; set; }


        /// <summary>
        /// The main box gets MainOrgNumber as both serial and org number, together with the given
        /// cashier number, connection string and own pos id. Each sub-legal box gets its own
        /// connection string and no own pos id, so its pos number is always derived. Only the main
        /// box's result is returned, and an exception from any box stops the loop.
        /// </summary>
        public bool Connect(string posSerialNumber, string orgNumber,  string CashierNumber, string connectionString, string ownPosId, bool connectOnActivity = false)
        {
            log.Debug("Connecting to CleanCash/TeldeLor using HUB.");

            var returValue = GetControlBox(MainOrgNumber).Connect(MainOrgNumber, MainOrgNumber, CashierNumber, connectionString, ownPosId, connectOnActivity);

            SubLegalConnectionInformation.ForEach(l =>
            {
                GetControlBox(l.OrgNumber).Connect(MainOrgNumber, l.OrgNumber, CashierNumber, l.ConnectionString, null, connectOnActivity);
            });
            return returValue;
        }

        public void RegisterPos(string orgNumber, string CashierNumber)
        {
        }

        public void Disconnect()
        {
            // Forces every box closed; boxes that never connected simply return.
            ControlBoxes.Values.ToList().ForEach(c => c.Disconnect());
        }

        public string GetControlBoxId(string currentLegal)
        {
            return GetControlBox(currentLegal).GetControlBoxId(currentLegal);
        }

        /// <summary>
        /// Reads and writes only the main box's flag; the sub-legal boxes keep their own.
        /// </summary>
        public bool DisableControlBox
        {
            get
            {
                return GetControlBox(MainOrgNumber).DisableControlBox;
            }
            set
            {

                GetControlBox(MainOrgNumber).DisableControlBox = value;
            }
        }

        public bool ShallHaveControlBox
        {
            get
            {
                return GetControlBox(MainOrgNumber).ShallHaveControlBox;
            }
        }

        /// <summary>
        /// Routed by currentLegal, with the main box as the fallback for unknown org numbers.
        /// </summary>
        public string NewReceipt(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return GetControlBox(currentLegal).NewReceipt(currentLegal, receiptNumber, vat, NetPrice);
        }

        public string ReceiptCopy(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return GetControlBox(currentLegal).ReceiptCopy(currentLegal, receiptNumber, vat, NetPrice);
        }

        public string Proforma(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return GetControlBox(currentLegal).Proforma(currentLegal, receiptNumber, vat, NetPrice);
        }

        public void ShowError(string message)
        {
            GetControlBox(MainOrgNumber).ShowError(message);
        }

        public string Brand
        {
            get
            {
                return GetControlBox(MainOrgNumber).Brand;
            }
        }

        public bool IsPhysicalUnit
        {
            get
            {
                return GetControlBox(MainOrgNumber).IsPhysicalUnit;
            }
        }

        public string PrintableControlId(string controlId)
        {
            return GetControlBox(MainOrgNumber).PrintableControlId(controlId);
        }

        /// <summary>
        /// Returns true when the routed box is not required; otherwise any exception from its
        /// CheckStatus means the box is not alive.
        /// </summary>
        public bool IsAlive(string currentLegal)
        {

            if (GetControlBox(currentLegal).ShallHaveControlBox)
            {
                try
                {
                    GetControlBox(currentLegal).CheckStatus();
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        public void ReportToBackend(string currentLegal)
        {
            GetControlBox(currentLegal).ReportToBackend(currentLegal);

        }

        /// <summary>
        /// Hands the same callback to every box that exists now, so it must be called after
        /// SetupHub.
        /// </summary>
        public void RegisterReportAction(Action<string, ControlUnitInformation> action)
        {
            foreach (KeyValuePair<string, CleanCashControlBox> entry in ControlBoxes)
            {
                entry.Value.RegisterReportAction(action);
            }
        }
    }

    /// <summary>
    /// OrgNumber may contain dashes; the hub strips them wherever it uses the value.
    /// </summary>
    public class HubConnectionInformation
    {
        public string OrgNumber { get; set; }
        public string ConnectionString { get; set; }
    }
}
