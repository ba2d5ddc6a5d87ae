/*
 * Fills a control unit record's company details, either from the cashier's company settings or
 * from a sub-legal entry, then merges it into a JSON collection kept in the
 * "ControlUnit.Overall.Information" setting, keyed by organisation number. Entries without a
 * serial number or organisation number are dropped and the result is saved back. When the saved
 * JSON changed, or on the first completed merge of this instance, the whole collection is queued
 * as a one-off POST to "api/controlunit". The singleton's only shared state is that first-run
 * flag.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    using Dradario.Isupos.CentralAPI.Model;
    using Dradario.Isupos.Client.Base.Data;
    using Dradario.Isupos.Client.Base.Data.Central;
    using FenviFen.Cashier;
    using FenviFen.WebAPI;
    using System;
    using System.Reflection;

    public class ControlUnitInformationReporter
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static ControlUnitInformationReporter instance;
        /// <summary>
        /// Created on the first read of this property and reused afterwards.
        /// </summary>
        public static ControlUnitInformationReporter Instance 
        { 
            get
            {
                if (instance == null)
                {
                    instance = new ControlUnitInformationReporter();
                }

                return instance;
            }
        }

        /// <summary>
        /// Starts true and is cleared at the end of the first merge that parses, so one upload
        /// happens even when nothing changed; a parse failure returns early and leaves it true.
        /// </summary>
        private bool FirstRunOfToday
        {
            get;
            set;
        }

        private ControlUnitInformationReporter()
        {
            this.FirstRunOfToday = true;
        }

        public void Report(string currentLegal, FenviFen.Cashier.ControlUnitInformation info)
        {
            // Empty or whitespace means the main company; only this branch formats the
            // organisation number through LocaleManager.
            if (string.IsNullOrWhiteSpace(currentLegal))
            {
                info.Company.AddressLine1 = Cashier.GetSettingString("CompanyAddressLine1");
                info.Company.AddressLine2 = Cashier.GetSettingString("CompanyAddressLine2");
                info.Company.City = Cashier.GetSettingString("CompanyCity");
                info.Company.Fax = Cashier.GetSettingString("CompanyFax");
                info.Company.Name = Cashier.GetSettingString("CompanyName");
                info.Company.Homepage = Cashier.GetSettingString("CompanyHomePage");
                info.Company.OrganisationNumber = LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr"));
                info.Company.Telephone = Cashier.GetSettingString("CompanyPhone");
                info.Company.PostCode = Cashier.GetSettingString("CompanyPostalCode");
            }
            else
            {
                var sub = SubLegal.Manager[currentLegal];
                // An unknown sub-legal name leaves info.Company as the caller passed it.
                if (sub != null)
                {
                    info.Company.AddressLine1 = sub.CompanyAddressLine1;
                    info.Company.AddressLine2 = sub.CompanyAddressLine2;
                    info.Company.City = sub.CompanyCity;
                    info.Company.Fax = sub.CompanyFax;
                    info.Company.Name = sub.CompanyName;
                    info.Company.Homepage = sub.CompanyHomePage;
                    info.Company.OrganisationNumber = sub.CompanyOrgNr;
                    info.Company.Telephone = sub.CompanyPhone;
                    info.Company.PostCode = sub.CompanyPostalCode;
                }
            }

            this.MergeData(info);
        }

        /// <summary>
        /// Returns whether the stored JSON changed; on a parse failure it returns false and nothing
        /// is stored or sent.
        /// </summary>
        private bool MergeData(ControlUnitInformation info)
        {
            var doFlush = false;
            ControlUnitInformationCollection collection = null;
            var json = Cashier.GetSettingString("ControlUnit.Overall.Information");
            int index = -1;
            string newjson;
            try
            {
                collection = new ControlUnitInformationCollection(json);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return false;
            }

            // Match by organisation number. Example: stored entries with numbers 1 and 2 and an
            // incoming 2 give index 1, so that entry is replaced rather than duplicated.
            index = collection.ControlUnits.FindIndex(e => e.Company?.OrganisationNumber == info.Company?.OrganisationNumber);
            if (index == -1)
            {
                collection.ControlUnits.Add(info);
            }
            else
            {
                collection.ControlUnits[index] = info;
            }

            // Runs after the insert, so an incoming record lacking a serial or organisation number
            // is itself removed.
            collection.ControlUnits.RemoveAll(e => string.IsNullOrWhiteSpace(e.SerialNumber) || string.IsNullOrWhiteSpace(e.Company.OrganisationNumber));

            newjson = collection.ToJson();
            // Change is judged by comparing serialized text, so identical output means no upload
            // unless it is the first run.
            if (newjson != json)
            {
                 doFlush = true;
            }

            // Written on every successful merge, even when unchanged.
            Cashier.SetSetting("ControlUnit.Overall.Information", newjson);

            //Always send info on startup
            if (doFlush || this.FirstRunOfToday)
            {
                // CompanyOrgNr and PosSerialNumber come from the license, not from the settings
                // used above.
                ClientInfo clientInfo = new ClientInfo()
                {
                    CashierNumber = Cashier.GetSettingString("CashierNumber"),
                    ClientID = Cashier.GetSettingString("__clientID"),
                    ClientVersion = Cashier.BootstrapVersionNumber + "." + Cashier.BootstrapRevision,
                    CompanyName = Cashier.GetSettingString("CompanyName"),
                    CompanyOrgNr = Cashier.LIC.OrgNum,
                    LicenseKey = Cashier.GetSettingString("LicenseKey"),
                    PosSerialNumber = Cashier.LIC.SerialNumber,
                    IsDemo = Cashier.LIC.IsDemoLicense
                };

                var central = Cashier.Central;
                // The payload is the entire cleaned collection, not just this record; both
                // callbacks are empty, so the result is not acted on.
                var task = new CentralTask<string>
                {
                    RequestURI = "api/controlunit",
                    ExecuteAfter = DateTime.Now,
                    IsRecurring = false,
                    RecurringInterval = 0,
                    ClientInfoHeader = clientInfo.ToBase64String(),
                    OperationType = CentralTaskOperationType.POST,
                    Data = new CentralTaskData { Data = collection.ControlUnits},
                    OnOKAfterExecution = x =>
                    {

                    },
                    OnErrorAfterExecution = y =>
                    {

                    }
                };

                central.AddTask(task);
            }

            this.FirstRunOfToday = false;
            
            return doFlush;


        }
    }
}
