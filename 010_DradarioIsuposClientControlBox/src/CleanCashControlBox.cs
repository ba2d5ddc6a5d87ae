/*
 * Drives one signing control unit through a Communication link opened from a connection string; an
 * http or https string means a cloud unit and anything else a physical one. Connect stores the
 * settings and, unless connectOnActivity is set, opens the link at once. Otherwise every operation
 * wraps its work in __connect(false) and __disconnect(false), which act only in that mode. Opening
 * derives the dash-free org number and the pos number that every later status check and receipt
 * sends. The three receipt methods share one flow: a status check with retries, amount and VAT
 * formatting, SendReceiptEx, and the unit's control code as the result.
 */
using TeldeLor.Api;
using FenviFen.Cashier;
using log4net;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.ControlBox
{
    public class CleanCashControlBox : IControlBox
    {
        #region Fields

        public const bool Logging = false;

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A new object is created by each real connect and closed by __disconnect or Disconnect.
        /// It stays null until __connect first gets past its _connected check, so __checkStatus and
        /// GetUnitInfo need a connect before them.
        /// </summary>
        private Communication _ccCom;
        /// <summary>
        /// True only after Connect passes its DEMO and empty-connection checks. It is read through
        /// ShallHaveControlBox, where DisableControlBox overrides it.
        /// </summary>
        private bool _shallHaveBox;

        /// <summary>
        /// Stops __connect from reopening a live link and __disconnect from closing twice. It is
        /// set only after Open and the status check both succeed.
        /// </summary>
        private bool _connected;
        private Action<string, ControlUnitInformation> reportAction;
        /// <summary>
        /// Copy of ownPosId taken at each real connect; when not blank it replaces the derived pos
        /// number.
        /// </summary>
        private string OwnPosId;
        #endregion


        #region IControlBox Members

        public event EventHandler<EventArgs> ShowWaitDialog;
        public event EventHandler<EventArgs> HideWaitDialog;
        public event EventHandler<EventArgs> ShowHeartBeatErrorDialog;
        public event EventHandler<EventArgs> HideHeartBeatErrorDialog;
        public event EventHandler<EventArgs> RequestingApplicationCloseDown;

        /// <summary>
        /// Log tag of the form [orgNr-posNum: connectionString], rebuilt on each real connect.
        /// </summary>
        private string instanceInfo = "";
        private string posSerialNumber;
        private string orgNumber;
        private string cashierNumber;

        /// <summary>
        /// The dash-free org number and the pos number sent with every status check and receipt.
        /// Both are derived in __connect and stay unset until it runs.
        /// </summary>
        private string orgNr { get; set; }
        private string posNum { get; set; }
        private string connectionString;
        private string ownPosId;
        /// <summary>
        /// When true, each operation opens and closes the link itself through the gated
        /// __connect(false) and __disconnect(false). When false those calls do nothing and the link
        /// opened by Connect stays up.
        /// </summary>
        private bool connectOnActivity;

        /// <summary>
        /// Classifies the connection string case-insensitively: an http: or https: prefix means a
        /// cloud unit, and the hub's UseTeldeLor flag picks which cloud kind; everything else is a
        /// physical unit.
        /// </summary>
        private ControlBoxType ControlboxType
        {
            get
            {
                if (connectionString.ToLower().StartsWith("http:") || connectionString.ToLower().StartsWith("https:"))
                {
                    // UseTeldeLor is static on the hub, so every control box in the process
                    // shares one setting.
                    if (!CleanCashControlBoxHub.UseTeldeLor)
                    {
                        return ControlBoxType.TeldelorCloud;
                    }
                    else
                    {
                        return ControlBoxType.CleanCashCloud;
                    }
                }
                else
                {
                    return ControlBoxType.Physical;
                }
            }
        }

        /// <summary>
        /// Returns false and stores nothing when the box is disabled, when the serial is DEMO, or
        /// when the connection string is empty (after warning the user). Otherwise it stores the
        /// parameters for __connect and returns true. With connectOnActivity false it opens the
        /// link at once, and any open or status exception propagates out of Connect.
        /// </summary>
        public bool Connect(string posSerialNumber, string orgNumber, string cashierNumber, string connectionString, string ownPosId, bool connectOnActivity = false)
        {
            if (DisableControlBox) return false;
            // Cleared before the checks so that a later failing Connect also turns
            // ShallHaveControlBox off.
            _shallHaveBox = false;

            if (posSerialNumber == "DEMO")
            {
                return false;
            }
            if (connectionString == "")
            {
                System.Windows.Forms.MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("Du har ingen aktiverad kontrollbox!"), Dradario.Bribera.Translation.Manager.Tr("OBSERVERA"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            _shallHaveBox = true;

            this.posSerialNumber = posSerialNumber;
            this.orgNumber = orgNumber;
            this.connectionString = connectionString;
            this.ownPosId = ownPosId;
            this.connectOnActivity = connectOnActivity;
            this.cashierNumber = cashierNumber;
            if (!connectOnActivity)
            {
                // The override forces a real connect even though connectOnActivity is false.
                __connect(true);
            }
            return true;
        }


        /// <summary>
        /// Opens the link only when forced or when connectOnActivity is set, and only if it is not
        /// already connected. It derives orgNr and posNum, opens a new Communication and confirms
        /// it with a status check. _connected is set only when both succeed, so after a failure the
        /// next call tries again. The return value is always true; failures surface as exceptions.
        /// </summary>
        bool __connect(bool overrideConnectOnActivity = false)
        {
            

            //Connect
            if (overrideConnectOnActivity || connectOnActivity)
            {
                if (!_connected)
                {

                    OwnPosId = ownPosId;
                    // Dashes are stripped, so 556677-8899 becomes 5566778899.
                    orgNr = orgNumber.Replace("-", "");
                    log.DebugFormat("PosSerial: {0}, OrgNumber: {1}, CashierNumber: {2}, ConnectionString: {3}", posSerialNumber, orgNr, cashierNumber, connectionString);



                    if (connectionString.ToLower().StartsWith("http:") || connectionString.ToLower().StartsWith("https:"))
                    {
                        //We do the TeldeLor/Cleancash cloud based stu
                        if (ControlboxType == ControlBoxType.TeldelorCloud)
                        {
                            // TeldeLor
                            if (cashierNumber.Length > 6)
                            {
                                // The cashier number is cut to six characters before the org
                                // number is appended. Cashier 12345678 with orgNr 5566778899 gives
                                // 1234565566778899, and cashier 12 gives 125566778899.
                                posNum = string.Format("{0}{1}", cashierNumber.Substring(0, 6), orgNr);
                            }
                            else
                            {
                                posNum = string.Format("{0}{1}", cashierNumber, orgNr);
                            }
                        }
                        else if (ControlboxType == ControlBoxType.CleanCashCloud)
                        {
                            //CleanCash
                            posNum = "MF" + orgNr + (("0000" + cashierNumber).Right(4));

                        }
                        // A non-blank own pos id wins over either derived value.
                        if (!string.IsNullOrWhiteSpace(OwnPosId))
                        {
                            posNum = OwnPosId;
                        }
                        IsPhysicalUnit = false;
                    }
                    else
                    {
                        // A physical unit uses the cashier number unchanged as its pos number.
                        posNum = cashierNumber;
                        IsPhysicalUnit = true;
                    }
                    instanceInfo = string.Format("[{0}-{1}: {2}]", orgNr, posNum, connectionString);
                    log.Debug("CleanCash pos number set to: " + posNum);
                    // A fresh Communication is created for each real connect; the previous object
                    // is not reused.
                    _ccCom = new Communication();
                    log.Debug("Init ccCom " + instanceInfo);
                    CommunicationResult opRes = _ccCom.Open(connectionString);
                    log.Debug("ccComOpen: " + connectionString);
                    // A failed open throws while _connected is still false, so the next gated
                    // connect starts over.
                    if (opRes != CommunicationResult.RC_SUCCESS)
                    {
                        throw new ControlBoxConnectException(opRes.ToString());
                    }
                    // The status check confirms that the unit answers for this orgNr and posNum.
                    // On failure the link is closed before rethrowing, so no half-open connection
                    // is kept.
                    try
                    {
                        __checkStatus();
                    }
                    catch
                    {
                        _ccCom.Close();
                        log.Debug("ccCom.Close " + instanceInfo);
                        throw;
                    }
                    _connected = true;
                }
            }
            return true;
        }
       
        public bool IsAlive(string currentLegal)
        {
            // This box never reports itself alive; the hub's IsAlive does the real probe through
            // CheckStatus.
            return false;
        }

        /// <summary>
        /// Probes the unit inside the gated connect and disconnect pair. If the check throws, the
        /// exception propagates before __disconnect runs.
        /// </summary>
        public void CheckStatus()
        {
            __connect(false);
            __checkStatus();
            __disconnect(false);
        }

        /// <summary>
        /// Uses the instance orgNr and posNum, not any per-call legal number. It throws
        /// ControlBoxStatusException on any result other than RC_SUCCESS, and the receipt methods
        /// read LastUnitStatus right after it.
        /// </summary>
        private void __checkStatus()
        {
            CommunicationResult opRes = _ccCom.CheckStatusEx(orgNr, posNum);
            log.Debug("ccCom.CheckStatus " + instanceInfo);
            log.Debug("Result: " + opRes.ToString());
            if (opRes != CommunicationResult.RC_SUCCESS)
            {
                throw new ControlBoxStatusException(opRes.ToString());
            }

        }

        public void RegisterPos(string orgNumber, string CashierNumber)
        {
        }

        /// <summary>
        /// Passes the override so the link closes even when connectOnActivity is false.
        /// </summary>
        public void Disconnect()
        {
            __disconnect(true);
        }
        /// <summary>
        /// Mirrors the gate in __connect. When not connected it does nothing; otherwise it closes
        /// _ccCom if present and clears _connected.
        /// </summary>
        void __disconnect(bool overrideConnectOnActivity = false)
        {

            //Disconnect
            if (overrideConnectOnActivity || connectOnActivity)
            {
                if (!_connected)
                {
                    return;
                }
                if (_ccCom != null)
                {
                    _ccCom.Close();
                    log.Debug("ccCom.Close " + instanceInfo);
                }
                _connected = false;
            }
        }

        /// <summary>
        /// Returns an empty string when no link is up after the gated connect, for example after
        /// Connect returned early for DEMO.
        /// </summary>
        public string GetControlBoxId(string currentLegal)
        {
            string retVal = "";
            __connect(false);
            if (_connected)
            {
                retVal = _ccCom.UnitId;
            }
            __disconnect(false);
            return retVal;
        }

        public bool DisableControlBox { get; set; }

        public bool ShallHaveControlBox
        {
            get
            {
                if (DisableControlBox)
                    return false;
                return _shallHaveBox;
            }
        }

        /// <summary>
        /// Checks unit status, formats the sale and up to four VAT rows, sends a normal receipt and
        /// returns the unit's control code. It returns null when the status is fatal or
        /// unrecognised or the user cancels a busy retry, and these early returns leave the link as
        /// it is. A failed send closes the link and throws ControlBoxReceiptException.
        /// </summary>
        public string NewReceipt(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            __connect(false);
            string sslQrCode = "";

            // The org number sent with the receipt comes from currentLegal when given, with dashes
            // stripped, while the status check still uses the connect-time orgNr.
            string orgNr = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNr : currentLegal.Replace("-", "");
            // Runs up to two status checks. Warning, protocol error and unknown each use up one
            // pass, and after two such passes the receipt is still sent. A busy unit with Retry
            // resets i to 2, which the loop's decrement turns into 1, so each retry buys exactly
            // one more check and the user can retry any number of times.
            for (int i = 2; i > 0; i--)
            {
                __checkStatus();
                CommunicationStatus status = _ccCom.LastUnitStatus;
                log.Debug("ccCom.LastUnitStatus " + instanceInfo);
                log.Debug("Result: " + status.ToString());
                if (status == CommunicationStatus.STATUS_OK)
                    break;

                string StatusCodeList = _ccCom.LastUnitStatusCodeList;
                switch (status)
                {
                    case CommunicationStatus.STATUS_WARNING:
                    case CommunicationStatus.STATUS_PROTOCOL_ERROR:
                    case CommunicationStatus.STATUS_UNKNOWN:
                        break;
                    case CommunicationStatus.STATUS_COMMUNICATION_ERROR:

                        if (MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("Kontrollenheten är upptagen, vill du försöka igen?"), "CLEAN CASH", MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                        {
                            i = 2;
                        }
                        else
                            return null;
                        break;
                    case CommunicationStatus.STATUS_FATAL_ERROR:
                        return null;

                    default:
                        return null;
                }
            }

            // Local time as twelve digits, from year through minute.
            string receiptDateAndTime = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string receiptId = string.Format("{0}", receiptNumber);
            // Formatting uses the current culture's decimal separator, while the default signing
            // value is a fixed 0,00. A negative NetPrice such as -25 puts its absolute value, 25
            // with two decimals, into the signing amount; positive prices keep 0,00.
            string saleAmountInCurrency = string.Format("{0:0.00}", NetPrice);
            string signingAmountInCurrency = "0,00";
            if (NetPrice < 0)
                signingAmountInCurrency = string.Format("{0:0.00}", -NetPrice);

            List<string> vatFormat = new List<string>();
            // Each rate and amount pair becomes rate;amount with two decimals, in ascending rate
            // order. The list is padded to four entries with 0,00;0,00, and only the first four
            // entries are sent.
            foreach (decimal key in vat.Keys)
            {
                vatFormat.Add(string.Format("{0:0.00};{1:0.00}", key, vat[key]));
            }
            for (int i = vatFormat.Count; i < 4; i++)
            {
                vatFormat.Add("0,00;0,00");
            }
            CommunicationResult res = _ccCom.SendReceiptEx(orgNr, posNum, receiptDateAndTime, receiptId, CommunicationReceipt.RECEIPT_NORMAL, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3]);
            log.Debug(string.Format("ccCom.SendReceipt {9} [RECEIPT_NORMAL]: {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}", receiptDateAndTime, receiptId,
                CommunicationReceipt.RECEIPT_NORMAL, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3],
                instanceInfo));
            log.Debug("Result: " + res.ToString());
            if (res != CommunicationResult.RC_SUCCESS)
            {
                // The extended error is read before Disconnect closes the link. Disconnect forces
                // the close even when connectOnActivity is false; in that mode the gated connects
                // of later calls do not reopen the link, and only a new Connect does.
                int xerr = _ccCom.LastExtendedError;
                Disconnect();
                throw new ControlBoxReceiptException(res.ToString() + " " + xerr.ToString());
            }
            // The unit's control code is the result handed back to the caller.
            sslQrCode = _ccCom.LastControlCode;

            __disconnect(false);
            return sslQrCode;
        }

        /// <summary>
        /// Follows the same flow as NewReceipt but sends a copy. Every early null return closes the
        /// link first, and a fatal status also shows the unit's status code list to the user.
        /// </summary>
        public string ReceiptCopy(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            __connect(false);

            string sslQrCode = "";

            string orgNr = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNr : currentLegal.Replace("-", "");
            for (int i = 2; i > 0; i--)
            {
                __checkStatus();
                CommunicationStatus status = _ccCom.LastUnitStatus;
                log.Debug("ccCOm.LastUnitStatus " + instanceInfo);
                log.Debug("Result: " + status.ToString());
                if (status == CommunicationStatus.STATUS_OK)
                    break;

                string StatusCodeList = _ccCom.LastUnitStatusCodeList;

                switch (status)
                {
                    case CommunicationStatus.STATUS_WARNING:
                    case CommunicationStatus.STATUS_PROTOCOL_ERROR:
                    case CommunicationStatus.STATUS_UNKNOWN:
                        break;
                    case CommunicationStatus.STATUS_COMMUNICATION_ERROR:
                        if (MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("Kontrollenheten är upptagen, vill du försöka igen?"), "CLEAN CASH", MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                        {
                            i = 2;
                        }
                        else
                        {
                            Disconnect();
                            return null;
                        }
                        break;
                    case CommunicationStatus.STATUS_FATAL_ERROR:
                        Disconnect();
                        MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("CleanCash felmeddelande") + ":\n" + StatusCodeList, Dradario.Bribera.Translation.Manager.Tr("FATALT CLEAN CASH FEL"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    default:
                        Disconnect();
                        return null;
                }
            }

            string receiptDateAndTime = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string receiptId = string.Format("{0}", receiptNumber);
            string saleAmountInCurrency = string.Format("{0:0.00}", NetPrice);
            string signingAmountInCurrency = "0,00";
            if (NetPrice < 0)
                signingAmountInCurrency = string.Format("{0:0.00}", -NetPrice);

            List<string> vatFormat = new List<string>();
            foreach (decimal key in vat.Keys)
            {
                vatFormat.Add(string.Format("{0:0.00};{1:0.00}", key, vat[key]));
            }
            for (int i = vatFormat.Count; i < 4; i++)
            {
                vatFormat.Add("0,00;0,00");
            }
            CommunicationResult res = _ccCom.SendReceiptEx(orgNr, posNum, receiptDateAndTime, receiptId, CommunicationReceipt.RECEIPT_COPY, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3]);
            log.Debug(string.Format("ccCom.SendReceipt {9} [RECEIPT_COPY]: {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}", receiptDateAndTime, receiptId,
                CommunicationReceipt.RECEIPT_COPY, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3],
                instanceInfo));
            log.Debug("Result: " + res.ToString());
            if (res != CommunicationResult.RC_SUCCESS)
            {
                int xerr = _ccCom.LastExtendedError;
                Disconnect();
                throw new ControlBoxReceiptException(res.ToString() + " " + xerr.ToString());
            }
            sslQrCode = _ccCom.LastControlCode;

            __disconnect(false);
            return sslQrCode;
        }

        /// <summary>
        /// Follows the same flow as ReceiptCopy but sends a pro forma receipt.
        /// </summary>
        public string Proforma(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            __connect(false);

            string sslQrCode = "";

            string orgNr = string.IsNullOrWhiteSpace(currentLegal) ? this.orgNr : currentLegal.Replace("-", "");
            for (int i = 2; i > 0; i--)
            {
                __checkStatus();
                CommunicationStatus status = _ccCom.LastUnitStatus;
                log.Debug("ccCom.LastUnitStatus " + instanceInfo);
                log.Debug("Result: " + status.ToString());
                if (status == CommunicationStatus.STATUS_OK)
                    break;

                string StatusCodeList = _ccCom.LastUnitStatusCodeList;

                switch (status)
                {
                    case CommunicationStatus.STATUS_WARNING:
                    case CommunicationStatus.STATUS_PROTOCOL_ERROR:
                    case CommunicationStatus.STATUS_UNKNOWN:
                        break;
                    case CommunicationStatus.STATUS_COMMUNICATION_ERROR:
                        if (MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("Kontrollenheten är upptagen, vill du försöka igen?"), Dradario.Bribera.Translation.Manager.Tr("CLEAN CASH"), MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                        {
                            i = 2;
                        }
                        else
                        {
                            Disconnect();
                            return null;
                        }
                        break;
                    case CommunicationStatus.STATUS_FATAL_ERROR:
                        Disconnect();
                        MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("CleanCash felmeddelande") + ":\n" + StatusCodeList, Dradario.Bribera.Translation.Manager.Tr("FATALT CLEAN CASH FEL"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    default:
                        Disconnect();
                        return null;
                }

            }

            string receiptDateAndTime = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            string receiptId = string.Format("{0}", receiptNumber);
            string saleAmountInCurrency = string.Format("{0:0.00}", NetPrice);
            string signingAmountInCurrency = "0,00";
            if (NetPrice < 0)
                signingAmountInCurrency = string.Format("{0:0.00}", -NetPrice);

            List<string> vatFormat = new List<string>();
            foreach (decimal key in vat.Keys)
                vatFormat.Add(string.Format("{0:0.00};{1:0.00}", (int)key, vat[(int)key]));
            for (int i = vatFormat.Count; i < 4; i++)
            {
                vatFormat.Add("0,00;0,00");
            }
            CommunicationResult res = _ccCom.SendReceiptEx(orgNr, posNum, receiptDateAndTime, receiptId, CommunicationReceipt.RECEIPT_PRO_FORMA, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3]);
            log.Debug(string.Format("ccCom.SendReceipt {9} [RECEIPT_PRO_FORMA]: {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}", receiptDateAndTime, receiptId,
                CommunicationReceipt.RECEIPT_PRO_FORMA, saleAmountInCurrency, signingAmountInCurrency, vatFormat[0], vatFormat[1], vatFormat[2], vatFormat[3],
                instanceInfo));
            log.Debug("Result: " + res.ToString());
            if (res != CommunicationResult.RC_SUCCESS)
            {
                int xerr = _ccCom.LastExtendedError;
                Disconnect();
                throw new ControlBoxReceiptException(res.ToString() + " " + xerr.ToString());
            }
            sslQrCode = _ccCom.LastControlCode;

            __disconnect(false);
            return sslQrCode;
        }

        public void ShowError(string message)
        {
            MessageBox.Show(message, "Clean Cash Error", MessageBoxButtons.OK);
        }


        public string Brand
        {
            get
            {
                return "CleahCash";
            }
        }

        /// <summary>
        /// Set by each real connect: false for http or https connection strings and true otherwise.
        /// It is false until the first connect.
        /// </summary>
        public bool IsPhysicalUnit { get; private set; }

        public string PrintableControlId(string controlId)
        {
            return controlId;
        }



        /// <summary>
        /// Does nothing until RegisterReportAction has supplied a callback; otherwise it passes
        /// currentLegal and freshly read unit details.
        /// </summary>
        public void ReportToBackend(string currentLegal)
        {

            if (reportAction != null)
            {
                reportAction(currentLegal, GetUnitInfo());
            }
        }
        /// <summary>
        /// Reads serial, type and version from the unit inside the gated connect pair; with
        /// connectOnActivity false it relies on the link opened by Connect. Company is left as an
        /// empty CompanyInformation.
        /// </summary>
        private ControlUnitInformation GetUnitInfo()
        {
            __connect(false);
            ControlUnitInformation ret = new ControlUnitInformation();

            ret.Brand = Brand;
            ret.CloudBasedUnit = !IsPhysicalUnit;
            ret.SerialNumber = _ccCom.UnitId;


            ret.Type = _ccCom.UnitType.ToString();
            ret.Version = _ccCom.UnitVersion;
            ret.Company = new CompanyInformation();

            __disconnect(false);

            return ret;
        }

        /// <summary>
        /// Replaces any earlier callback; only one is kept.
        /// </summary>
        public void RegisterReportAction(Action<string, ControlUnitInformation> action)
        {
            reportAction = action;
        }

      
        #endregion
    }
}
