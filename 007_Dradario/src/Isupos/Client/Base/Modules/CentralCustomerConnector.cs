/*
 * Keeps the cashier's local customer records and the central member-card service in step.
 * GetCustomerList and SyncAllCustomers both build a dictionary keyed by customer number from the
 * local datastore and merge in the cards changed at central since LastSyncTime. They then pass
 * entries to Update, which either pushes a local record to central through UpdateCentral or pulls
 * a card into the datastore through UpdateCashier. LastSyncTime and DontSyncBefore live in cashier
 * settings, and this instance is handed to the sync dialogs. SyncAllCustomers and DeleteCustomers
 * return at once unless canIRun is set; FullCustomerSync sets it before showing its dialog, and
 * the dialog's close handler clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Lagerkoll.CentralServiceLibrary;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class CentralCustomerConnector : ICentralCustomerConnector
    {
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stop flag that the bulk methods check between items. It is volatile so a value written
        /// on one thread is read fresh by a loop running on another.
        /// </summary>
        private volatile bool canIRun = false;

        /// <summary>
        /// Raised by ResetExistsInCentral, SyncAllCustomers and DeleteCustomers with a message and
        /// step counts. ResetExistsInCentral and SyncAllCustomers first raise it with TotalSteps 0,
        /// before the number of items is known.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressUpdated;

        /// <summary>
        /// Read from a cashier setting, and DateTime.MinValue when it was never set, so the first
        /// sync asks central for every card changed since MinValue. It only moves forward after a
        /// whole merge has finished, to the time read right after the changed-card list was
        /// fetched.
        /// </summary>
        public DateTime LastSyncTime
        {
            get
            {
                object o = Cashier.GetSetting("CustomerCentralLastSyncDate");
                if (o == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return (DateTime)o;
                }                
            }
            set
            {
                Cashier.SetSetting("CustomerCentralLastSyncDate", value);
            }
        }

        /// <summary>
        /// While this setting lies in the future, GetCustomerList does not ask its sync question.
        /// It is set ten minutes ahead when the user answers No, and ResetExistsInCentral sets it
        /// back to MinValue.
        /// </summary>
        public DateTime DontSyncBefore
        {
            get
            {
                object o = Cashier.GetSetting("CustomerCentralDontSyncBefore");
                if (o == null)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    return (DateTime)o;
                }
            }
            protected set
            {
                Cashier.SetSetting("CustomerCentralDontSyncBefore", value);
            }
        }

        /// <summary>
        /// True only when the central service is active and the EnableCentralCustomers setting is
        /// on; an unset setting counts as false.
        /// </summary>
        protected bool CentralEnable
        {
            get
            {
                bool available = Cashier.IsCentralServiceActive;
                bool enabled = Cashier.GetSetting<bool>("EnableCentralCustomers", false);
                return available && enabled;
            }
        }

        public CentralCustomerConnector()
        {
        }

        ~CentralCustomerConnector() { }

        /// <summary>
        /// Starts from the local records and keeps the first entry for a repeated customer number.
        /// Without central, or when fetching the changed cards fails, only that local list is
        /// returned. Central cards overwrite the number, name and identity of matching entries and
        /// flag them UpdatedInCentral, and unknown numbers are added as new entries.
        /// </summary>
        public Dictionary<string, CustomerListEntry> GetCustomerList()
        {
            Dictionary<string, CustomerListEntry> customerList = new Dictionary<string, CustomerListEntry>();
            foreach (CustomerEntry ce in Cashier.DS.ArticleDatastore.GetCustomerEntryList())
            {
                if (!customerList.ContainsKey(ce.CustomerNumber))
                {
                    customerList.Add(ce.CustomerNumber, new CustomerListEntry(ce));
                }
            }

            if (!CentralEnable)
            {
                return customerList;
            }

            
            MemberCardListEntryResult mcler = Cashier.CentralWcf.GetUpdatedMemberCardList(LastSyncTime);
            if (mcler.Status != ResultStatusEnum.Ok)
            {
                return customerList;
            }
            log.Debug("Loaded " + mcler.MemberCardList.Count.ToString() + " updated entries from Central. " + LastSyncTime.ToString());
            DateTime newSyncTime = DateTime.Now;
            foreach (MemberCardListEntry i in mcler.MemberCardList)
            {
                if (customerList.ContainsKey(i.MemberNo))
                {
                    customerList[i.MemberNo].CustomerNumber = i.MemberNo;
                    customerList[i.MemberNo].Name = i.Name;
                    customerList[i.MemberNo].CorporateIdentity = i.IdentityNo;
                    customerList[i.MemberNo].ExistsInCentral = true;
                    customerList[i.MemberNo].ExistsInCashier = true;
                    customerList[i.MemberNo].UpdatedInCentral = true;
                }
                else
                {
                    customerList.Add(i.MemberNo, new CustomerListEntry(i));
                }
            }

            // The pending work is the largest of three counts: entries changed at central, entries
            // changed in the cashier, and entries central does not have. For example, counts of 4,
            // 12 and 7 give 12, which is enough to ask the user.
            int updatedInCentralCount = customerList.Values.Count(x => x.UpdatedInCentral);
            int updatedInCashierCount = customerList.Values.Count(x => x.UpdatedInCashier);
            int notExistsInCentral = customerList.Values.Count(x => !x.ExistsInCentral);
            if (updatedInCashierCount > updatedInCentralCount)
            {
                updatedInCentralCount = updatedInCashierCount;
            }
            if (notExistsInCentral > updatedInCentralCount)
            {
                updatedInCentralCount = notExistsInCentral;
            }
            // res starts as Yes, so with fewer than 10 pending entries the sync runs without
            // asking. With 10 or more the user is asked, unless DontSyncBefore is still in the
            // future; in that case res becomes No and nothing is synced.
            DialogResult res = DialogResult.Yes;
            if (updatedInCentralCount >= 10)
            {
                // Don't annoy the user every time, if he picks No.
                if (DontSyncBefore < DateTime.Now)
                {
                    res = MessageBox.Show(
                        String.Format(Manager.Tr("Det finns {0} kundposter inte är synkade mellan Kassan och Apps. Vill du synka dem nu och göra ändringarna tillgängliga även om kassan inte skuille ha kontakt med Apps?\n\nOm du väljer att inte synka dem, så kommer det fortfarande vara tillgängliga så länge du har kontakt med Apps."),
                            updatedInCentralCount),
                        Manager.Tr("Synkronisera kundposter med Apps"),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);
                    // No postpones the question by ten minutes. Yes with more than 30 pending
                    // entries hands the merged list and newSyncTime to SyncCentralCustomerDialog
                    // and then sets res to No, so this method neither syncs the entries nor moves
                    // LastSyncTime itself. For example, 31 pending entries open the dialog, while
                    // 30 are synced inline below.
                    if (res == DialogResult.No)
                    {
                        DontSyncBefore = DateTime.Now.AddMinutes(10);
                    }
                    else if (updatedInCentralCount > 30)
                    {
                        SyncCentralCustomerDialog dlg = new SyncCentralCustomerDialog();
                        dlg.PrepareSync(customerList, this, newSyncTime);
                        dlg.ShowDialog();
                        res = DialogResult.No;
                    }
                }
                else
                {
                    res = DialogResult.No;
                }
            }
            // Every entry goes through Update, and LastSyncTime moves to newSyncTime only after
            // all of them have run. An exception partway through therefore leaves the old time,
            // and the next call fetches the same changes again.
            if (res == DialogResult.Yes)
            {
                foreach (CustomerListEntry cle in customerList.Values)
                {
                    Update(cle);
                }
                LastSyncTime = newSyncTime;
            }

            return customerList;
        }

        /// <summary>
        /// filterText and searchType are not used; the full merged list is returned.
        /// </summary>
        public Dictionary<string, CustomerListEntry> GetCustomerList(string filterText, CustomerSearchType searchType)
        {
            // For now.
            return GetCustomerList();
        }

        /// <summary>
        /// Contract customer lists are the same merged list as GetCustomerList, with no filter
        /// applied.
        /// </summary>
        public Dictionary<string, CustomerListEntry> GetContractCustomerList()
        {
            return GetCustomerList();
        }

        public Dictionary<string, CustomerListEntry> GetContractCustomerList(string filterText, CustomerSearchType searchType)
        {
            return GetCustomerList();
        }

        /// <summary>
        /// Local changes win. An entry flagged UpdatedInCashier, or not yet at central, is read
        /// from the datastore by DatastoreId, pushed through UpdateCentral and then stored again.
        /// Only otherwise is an UpdatedInCentral entry pulled into the cashier. Entries with
        /// neither flag are left as they are.
        /// </summary>
        public void Update(CustomerListEntry customer)
        {
            if (customer.UpdatedInCashier ||
                !customer.ExistsInCentral)
            {
                CustomerEntry ce = Cashier.DS.ArticleDatastore.GetCustomerEntry(customer.DatastoreId);
                log.Debug("Updating Central with Customer entry from Cashier: " + customer.CustomerNumber);
                UpdateCentral(ce);
                Cashier.DS.ArticleDatastore.StoreCustomer(ce);
            }
            else if (customer.UpdatedInCentral)
            {
                log.Debug("Updating Cashier with Customer entry from Central: " + customer.CustomerNumber);
                UpdateCashier(customer);
            }
        }

        /// <summary>
        /// With central off, the record is only stored locally. A null entry or a null customer
        /// number skips everything. Otherwise the entry is mapped to a MemberCardEntry and sent
        /// with AddMemberCard, and its ExistsInCentral, SyncToCentral and LastCentralSync fields
        /// record the outcome.
        /// </summary>
        protected void UpdateCentral(CustomerEntry e)
        {
            if (!CentralEnable)
            {
                Cashier.DS.ArticleDatastore.StoreCustomer(e);
                return;
            }
            if (e == null || e.CustomerNumber == null)
                return;

            // Hämta alltid ev. tidigare postens tidpunkt
            // and update it if the one we have is newer.
            MemberCardResult mcrGetMembercard = Cashier.CentralWcf.GetMemberCard(e.CustomerNumber, true);
            // A card that exists centrally with any type other than Member is not sent to. The
            // local entry is marked as existing at central and no longer pending, then stored.
            if (mcrGetMembercard.Status == ResultStatusEnum.Ok && mcrGetMembercard.MemberCard.MemberCardType != MemberCardTypeEnum.Member)
            {
                log.Debug(mcrGetMembercard.MemberCard.MemberNo + " exists in Central, but its not an ordinary member");
                e.ExistsInCentral = true;
                e.SyncToCentral = false;
                e.LastCentralSync = DateTime.Now;
                Cashier.DS.ArticleDatastore.StoreCustomer(e);
                return;
            }

            // The attention field is split at its first space into first and last name: "X Y Z"
            // gives "X" and "Y Z", and a single word gives only a first name. A blank field leaves
            // both names empty. Because the split works on the untrimmed text, " X" gives an empty
            // first name and "X" as the last name.
            string firstName = "";
            string lastName = "";
            string name = e.Name;
            if(e.Address.Attention.Trim() != "")
            {
                string[] names = e.Address.Attention.Split(" ".ToCharArray(), 2);
                if (names.Length == 1)
                {
                    firstName = names[0];
                }
                else if(names.Length == 2)
                {
                    firstName = names[0];
                    lastName = names[1];
                }
            }
            
            // The customer's Name goes to Company, and FreeText holds at most the first 255
            // characters of Description. DateValid defaults to five years from now and is replaced
            // by central's value when a card already exists.
            MemberCardEntry mce = new MemberCardEntry
            {
                Address1 = e.Address.AddressLine1,
                Address2 = e.Address.AddressLine2,
                City = e.Address.City,
                Country = e.Address.Country,
                PostCode = e.Address.Zip,
                Email = e.Address.Email,
                Telephone1 = e.Address.Phone1,
                Telephone2 = e.Address.Phone2,
                Mobile = e.Address.Cellphone,
                Fax = e.Address.Fax,
                Company = name,
                FirstName = firstName,
                LastName = lastName,
                MemberCardType = MemberCardTypeEnum.Member,
                MemberNo = e.CustomerNumber,
                IdentityNo = e.CorporateIdentity,
                FreeText = (e.Description.Length>255?e.Description.Substring(0, 255):e.Description),
                DateValid = DateTime.Now.AddYears(5),
            };

            // When central has a card, the credit, debt, lock, group, sales-count, validity and
            // reference fields are copied from it into the card being sent. The sent card
            // therefore carries central's values for fields the cashier does not keep. A group
            // name of exactly "Ingen" is sent as empty.
            MemberCardResult mcr = Cashier.CentralWcf.GetMemberCard(e.CustomerNumber, true);
            if (mcr.Status == ResultStatusEnum.Ok)
            {
                mce.CreditLimitAmount = mcr.MemberCard.CreditLimitAmount;
                mce.CreditLimitEnabled = mcr.MemberCard.CreditLimitEnabled;
                mce.CreditRenewalAmount = mcr.MemberCard.CreditRenewalAmount;
                mce.CreditRenewalDays = mcr.MemberCard.CreditRenewalDays;
                mce.CreditSetDate = mcr.MemberCard.CreditSetDate;
                mce.DebtAmount = mcr.MemberCard.DebtAmount;
                mce.Locked = mcr.MemberCard.Locked;
                mce.MemberGroupId = mcr.MemberCard.MemberGroupId;
                mce.MemberGroupName = mcr.MemberCard.MemberGroupName == "Ingen"? "" : mcr.MemberCard.MemberGroupName;
                mce.TotalNumberOfSales = mcr.MemberCard.TotalNumberOfSales;
                mce.DateValid = mcr.MemberCard.DateValid;
                mce.MemberReferenceNo = mcr.MemberCard.MemberReferenceNo;
            }

            // A flagged entry whose last sync is not later than the central card's update time is
            // treated as older than central. The flags are cleared and nothing is sent. The method
            // returns before StoreCustomer, so these flag changes are not stored here. With no card
            // centrally the entry is always sent.
            if (e.SyncToCentral && mcr.Status == ResultStatusEnum.Ok &&
                e.LastCentralSync <= mcr.MemberCard.TimeUpdated)
            {
                e.ExistsInCentral = true;
                e.SyncToCentral = false;
                e.LastCentralSync = DateTime.Now;
                return;
            }
            else
            {
                // A failed add sets SyncToCentral, so the entry stays pending for a later Update,
                // while a successful add clears it. In both cases LastCentralSync becomes now, and
                // the entry is stored below.
                Result res = Cashier.CentralWcf.AddMemberCard(mce);

                if (res.Status == ResultStatusEnum.Ok)
                {
                    e.ExistsInCentral = true;
                    e.SyncToCentral = false;
                    e.LastCentralSync = DateTime.Now;
                }
                else
                {
                    e.SyncToCentral = true;
                    e.LastCentralSync = DateTime.Now;
                }
            }

            Cashier.DS.ArticleDatastore.StoreCustomer(e);
        }

        /// <summary>
        /// Fetches the card with false as the second argument. Nothing changes when the fetch
        /// fails, or when the card type is neither Member nor CustomerCardVatFree. An entry with a
        /// DatastoreId below 1 gets a new CustomerEntry with an empty address; otherwise the stored
        /// record is read and overwritten.
        /// </summary>
        protected void UpdateCashier(CustomerListEntry customer)
        {
            MemberCardResult mcr = Cashier.CentralWcf.GetMemberCard(customer.CustomerNumber, false);

            if (mcr.Status != ResultStatusEnum.Ok)
            {
                return;
            }

            if (mcr.Status == ResultStatusEnum.Ok &&
                mcr.MemberCard.MemberCardType != MemberCardTypeEnum.Member &&
                mcr.MemberCard.MemberCardType != MemberCardTypeEnum.CustomerCardVatFree)
            {
                return;
            }

            CustomerEntry ce;
            if (customer.DatastoreId < 1)
            {
                ce = new CustomerEntry();
                ce.Address = new Data.Common.AddressEntry();
            }
            else
            {
                ce = Cashier.DS.ArticleDatastore.GetCustomerEntry(customer.DatastoreId);
            }
            ce.CustomerNumber = mcr.MemberCard.MemberNo;
            ce.CorporateIdentity = mcr.MemberCard.IdentityNo;
            ce.Description = mcr.MemberCard.FreeText;
            // The name comes from the list entry, meaning the name taken from the changed-card
            // list or the local name, not from the card just fetched.
            ce.Name = customer.Name;
            ce.ExistsInCentral = true;
            ce.Address.AddressLine1 = mcr.MemberCard.Address1;
            ce.Address.AddressLine2 = mcr.MemberCard.Address2;
            ce.Address.City = mcr.MemberCard.City;
            ce.Address.Country = mcr.MemberCard.Country;
            ce.Address.Zip = mcr.MemberCard.PostCode;
            ce.Address.Email = mcr.MemberCard.Email;
            ce.Address.Phone1 = mcr.MemberCard.Telephone1;
            ce.Address.Phone2 = mcr.MemberCard.Telephone2;
            ce.Address.Cellphone = mcr.MemberCard.Mobile;
            ce.Address.Fax = mcr.MemberCard.Fax;
            // First and last name are joined with a space, each dropped when it equals the literal
            // "n/a", and the result is trimmed; "n/a" with "B" gives "B". This is the reverse of
            // the split in UpdateCentral.
            ce.Address.Attention = String.Format("{0} {1}", (mcr.MemberCard.FirstName == "n/a"?"":mcr.MemberCard.FirstName), (mcr.MemberCard.LastName == "n/a" ? "" : mcr.MemberCard.LastName)).Trim();

            ce.GroupName = mcr.MemberCard.MemberGroupName;

            // The DatastoreId is copied back to the list entry only after a successful store. On a
            // storage error the failure is logged and the entry keeps its old id.
            try
            {
                Cashier.DS.ArticleDatastore.StoreCustomer(ce);
                customer.DatastoreId = ce.DatastoreId;
            }
            catch (Exception ex)
            {
                log.Fatal("Unable to store/update entry in database.", ex);
            }
        }

        /// <summary>
        /// With central on, the card is first pulled into the cashier. If the entry still has a
        /// datastore id below 1 afterwards, null is returned, for example when the card is missing,
        /// has another type, or a new record could not be stored. With central off, the stored
        /// record is read directly by id.
        /// </summary>
        public CustomerEntry GetCustomer(CustomerListEntry customer)
        {
            if (CentralEnable)
            {
                // Check if anything relevant for this customer has changed.
                UpdateCashier(customer);
                if (customer.DatastoreId < 1)
                {
                    return null;
                }
            }

            return Cashier.DS.ArticleDatastore.GetCustomerEntry(customer.DatastoreId);
        }

        /// <summary>
        /// Reads only the local datastore by number; central is not asked.
        /// </summary>
        public CustomerEntry GetCustomer(string customerNumber)
        {
            return Cashier.DS.ArticleDatastore.GetCustomerEntry(customerNumber);
        }

        /// <summary>
        /// Builds a list entry from the local record with this number and goes through GetCustomer,
        /// which refreshes it from central first when central is on.
        /// </summary>
        public CustomerEntry GetCustomerFromCentral(string customerNumber)
        {
            var customer = new CustomerListEntry(Cashier.DS.ArticleDatastore.GetCustomerEntry(customerNumber));

            return GetCustomer(customer);
        }

        public CustomerEntry GetContractCustomer(CustomerListEntry customer)
        {
            return GetCustomer(customer);
        }

        public CustomerEntry GetContractCustomer(string customerNumber)
        {
            return GetCustomer(customerNumber);
        }

        /// <summary>
        /// Contract customers use the same lookups as ordinary ones, and exactMatch is not used.
        /// </summary>
        public CustomerEntry GetContractCustomer(CustomerListEntry customer, bool exactMatch)
        {
            return GetCustomer(customer);
        }

        public CustomerEntry GetContractCustomer(string customerNumber, bool exactMatch)
        {
            return GetCustomer(customerNumber);
        }

        public CustomerEntry GetContractCustomerFromCentral(string customerNumber)
        {
            return GetCustomerFromCentral(customerNumber);
        }

        public void StoreCustomer(CustomerEntry e)
        {
            // Store the changes in the cashier first, in case something goes wrong with
            // the rest of the method, we at least know that the changes have been stored.
            Cashier.DS.ArticleDatastore.StoreCustomer(e);

            // Then propagate to central if everything is allright.
            UpdateCentral(e);
        }

        /// <summary>
        /// Marks every local customer as unknown to central and not pending, with LastCentralSync
        /// at MinValue, and resets both sync-time settings. The next GetCustomerList then counts
        /// every customer as missing at central and fetches all central changes since MinValue. The
        /// list is copied into an array, so the loop walks a fixed snapshot while StoreCustomer
        /// runs for each entry.
        /// </summary>
        public void ResetExistsInCentral()
        {
            if (ProgressUpdated != null)
            {
                ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Förbereder"), CurrentStep = 0, TotalSteps = 0 });
            }
            CustomerEntry[] customers = new CustomerEntry[Cashier.DS.ArticleDatastore.GetCustomerEntryList().Count];
            Cashier.DS.ArticleDatastore.GetCustomerEntryList().CopyTo(customers);
            if (ProgressUpdated != null)
            {
                ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Förbereder"), CurrentStep = 0, TotalSteps = customers.Count() });
            }

            int i = 0;
            foreach (CustomerEntry ce in customers)
            {
                if (ProgressUpdated != null)
                {
                    ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Förbereder"), CurrentStep = i, TotalSteps = customers.Count() });
                }
                ce.ExistsInCentral = false;
                ce.LastCentralSync = DateTime.MinValue;
                ce.SyncToCentral = false;
                Cashier.DS.ArticleDatastore.StoreCustomer(ce);
                i++;
            }

            LastSyncTime = DateTime.MinValue;
            DontSyncBefore = DateTime.MinValue;
        }

        /// <summary>
        /// Unlike GetCustomerList, this sets UpdatedInCashier on each local entry from the record's
        /// SyncToCentral flag, sends every entry to Update without asking the user, and reports
        /// progress per entry. Dictionary.Add throws on a repeated customer number. Every loop
        /// checks canIRun, and returning early leaves LastSyncTime unchanged.
        /// </summary>
        public void SyncAllCustomers()
        {
            if (!canIRun)
            {
                return;
            }
            if (ProgressUpdated != null)
            {
                ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Uppdaterar kunder mellan Central och Kassa"), CurrentStep = 0, TotalSteps = 0 });
            }
            var customerList = new Dictionary<String, CustomerListEntry>();
            foreach (CustomerEntry ce in Cashier.DS.ArticleDatastore.GetCustomerEntryList())
            {
                if (!canIRun)
                {
                    return;
                }
                customerList.Add(ce.CustomerNumber,
                    new CustomerListEntry(ce)
                    {
                        CustomerNumber = ce.CustomerNumber,
                        Name = ce.Name,
                        CorporateIdentity = ce.CorporateIdentity,
                        ExistsInCashier = true,
                        ExistsInCentral = ce.ExistsInCentral,
                        Active = ce.Enable,
                        DatastoreId = ce.DatastoreId,
                        UpdatedInCashier = ce.SyncToCentral
                    });
            }

            // Local entries are collected even when central is off, but then nothing is synced.
            if (!CentralEnable)
            {
                return;
            }
            MemberCardListEntryResult mcler = Cashier.CentralWcf.GetUpdatedMemberCardList(LastSyncTime);
            if (mcler.Status != ResultStatusEnum.Ok)
            {
                return;
            }
            DateTime newSyncTime = DateTime.Now;
            foreach (MemberCardListEntry i in mcler.MemberCardList)
            {
                if (!canIRun)
                {
                    return;
                }
                if (customerList.ContainsKey(i.MemberNo))
                {
                    customerList[i.MemberNo].CustomerNumber = i.MemberNo;
                    customerList[i.MemberNo].Name = i.Name;
                    customerList[i.MemberNo].CorporateIdentity = i.IdentityNo;
                    customerList[i.MemberNo].ExistsInCentral = true;
                    customerList[i.MemberNo].ExistsInCashier = true;
                    customerList[i.MemberNo].UpdatedInCentral = true;
                }
                else
                {
                    customerList.Add(i.MemberNo, new CustomerListEntry(i));
                }
            }

            // Progress is raised before each entry's Update, so CurrentStep counts the entries
            // already finished, from 0 up to totalSteps minus 1.
            int currentStep = 0;
            int totalSteps = customerList.Count();
            foreach (CustomerListEntry customer in customerList.Values)
            {
                if (!canIRun)
                {
                    return;
                }
                if (ProgressUpdated != null)
                {
                    ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Uppdaterar kunder mellan Apps och Kassa"), CurrentStep = currentStep, TotalSteps = totalSteps });
                }
                Update(customer);
                currentStep++;
            }
            LastSyncTime = newSyncTime;
        }

        /// <summary>
        /// Removes every local customer whose number is not in central's full card list; when that
        /// list cannot be fetched, nothing is removed. Deletions are collected first and applied in
        /// a second pass, so the datastore list is not changed while it is being enumerated.
        /// </summary>
        public void DeleteCustomers()
        {
            if (!canIRun)
            {
                return;
            }
            // MinValue as the since time asks for the full card list, which is the reference for
            // what may stay.
            MemberCardListEntryResult mcler = Cashier.CentralWcf.GetUpdatedMemberCardList(DateTime.MinValue);
            if (mcler.Status != ResultStatusEnum.Ok)
            {
                return;
            }

            List<CustomerEntry> deleted = new List<CustomerEntry>();
            List<CustomerEntry> cashiersCustomers = Cashier.DS.ArticleDatastore.GetCustomerEntryList();
            int currentStep = 0;
            int totalSteps = cashiersCustomers.Count();
            foreach (CustomerEntry cust in cashiersCustomers)
            {
                if (!canIRun)
                {
                    return;
                }
                // Each local customer is looked up by MemberNo with a linear scan of the central
                // list.
                if (mcler.MemberCardList.FirstOrDefault(x => x.MemberNo == cust.CustomerNumber) == null)
                {
                    deleted.Add(cust);
                }
                currentStep++;
            }

            currentStep = 0;
            totalSteps = deleted.Count();
            foreach (CustomerEntry ce in deleted)
            {
                if (!canIRun)
                {
                    return;
                }
                if (ProgressUpdated != null)
                {
                    ProgressUpdated.Invoke(this, new ProgressEventArgs { Message = Manager.Tr("Tar bort kunder"), CurrentStep = currentStep, TotalSteps = totalSteps });
                }
                Cashier.DS.ArticleDatastore.DeleteCustomer(ce);
                log.DebugFormat("Deleting customer {0} from register, because it doesn't exist in Central.", ce.CustomerNumber);
                currentStep++;
            }
        }

        /// <summary>
        /// Does nothing when central is off. Otherwise it sets canIRun and shows the dialog with
        /// this connector. When the dialog closes, the handler clears the flag, and any bulk loop
        /// still running returns at its next check. The handler is detached after
        /// ShowDialogAndStartTheJob returns.
        /// </summary>
        public void FullCustomerSync()
        {
            if (CentralEnable)
            {
                canIRun = true;
                SyncAllCentralCustomerDialog d = new SyncAllCentralCustomerDialog();
                d.CentralConnector = this;
                d.FormClosed += new FormClosedEventHandler(dlg_FormClosed);
                d.ShowDialogAndStartTheJob();
                d.FormClosed -= dlg_FormClosed;
            }
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public string GetNextCustomerNumber()
        {
            string no = "";
            return no;
        }

        /// <summary>
        /// Clears the stop flag that the bulk loops check.
        /// </summary>
        void dlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            canIRun = false;
        }
    }
}
