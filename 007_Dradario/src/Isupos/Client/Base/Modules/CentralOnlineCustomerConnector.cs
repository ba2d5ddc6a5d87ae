/*
 * Looks up, lists and stores customers through a central server's customer endpoints, turning each
 * request into a one-shot CentralTask queued on Cashier.Central. Every networked method follows
 * the same pattern. If the central customer feature is off, it returns an empty or default result.
 * Otherwise it builds a task carrying a search query or payload, queues it, and blocks the calling
 * thread in a sleep loop until the OK or error callback clears a local isWaiting flag. Values
 * captured by the callbacks become CustomerEntry objects, or CustomerListEntry dictionaries keyed
 * by customer number, while store and number-allocation failures are raised as
 * OnlineCustomerException.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Bribera.Translation;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dradario.Isupos.Client.Base.Modules.CustomerConnector;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Holds no customer data of its own; its only field is the logger, so each call reflects what
    /// the server returns at that moment.
    /// </summary>
    public class CentralOnlineCustomerConnector : ICentralCustomerConnector
    {
        /// <summary>
        /// Logger named after the declaring type, shared by all instances and also used from inside
        /// the task callbacks.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gate checked at the start of every networked method. When it is false, lookups return an
        /// empty entry, lists return an empty dictionary, StoreCustomer returns silently and
        /// GetNextCustomerNumber returns "0". Both Cashier.IsCentralServiceActive and the
        /// EnableCentralCustomers setting must be true; the setting is read with false as its
        /// default argument, and both are read again on every access.
        /// </summary>
        protected bool CentralEnable
        {
            get
            {
                bool enabled = Cashier.IsCentralServiceActive;

                bool customersEnabled = Cashier.GetSetting("EnableCentralCustomers", false);

                return enabled && customersEnabled;

            }
        }
        public void DeleteCustomers()
        {
        }

        public DateTime DontSyncBefore
        {
            get
            {
                return DateTime.Now;
            }
        }

        public void FullCustomerSync()
        {
        }

        /// <summary>
        /// Delegates using only the list entry's CustomerNumber.
        /// </summary>
        public CustomerEntry GetCustomer(CustomerListEntry customer)
        {
            return GetCustomer(customer.CustomerNumber);
        }

        public CustomerEntry GetCustomer(string customerNumber)
        {
            // Returned for blank input, a disabled central, an empty result or a failed task, so
            // callers get a non-null entry and must check Enable or CustomerNumber to tell a miss
            // from a hit.
            var entry = new CustomerEntry() { Name = "", CustomerNumber = "", Enable = false };


            if (string.IsNullOrWhiteSpace(customerNumber) || !CentralEnable)
            {
                return entry;
            }



            // Written by the OK callback and read after the wait loop; stays null when the server
            // finds nothing or the task fails.
            CentralCustomerResult? resultCustomer = null;
            // Sole exit condition of the wait loop below; each callback path sets it to false, and
            // the caller keeps sleeping until one does.
            bool isWaiting = true;
            var central = Cashier.Central;
            // One-shot POST to the find endpoint, due immediately. ExactMatch with PageSize 1 asks
            // for at most one customer whose number is the input.
            var task = new CentralAPI.Model.CentralTask<CentralCustomersResult>
            {
                RequestURI = "api/v2/customers/find",
                ExecuteAfter = DateTime.Now,
                IsRecurring = false,
                Data = new CentralAPI.Model.CentralTaskData
                {
                    Data = new CustomerSearchQuery
                    {
                        SearchPhrase = customerNumber,
                        SearchType = CustomerSearchType.CustomerNumber,
                        PageSize = 1,
                        ExactMatch = true
                    }
                },
                OperationType = CentralAPI.Model.CentralTaskOperationType.TypePost,
                OnExecution = (x) =>
                {
                    log.Info($"Requesting customer {customerNumber}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                },
                OnOKAfterExecution = (x) =>
                {
                    var result = (x.TaskResult.Result as CentralCustomersResult);

                    if (result.list.Count > 0)
                    {
                        // Takes the first item without comparing its number, relying on the
                        // exact-match, single-row query above.
                        resultCustomer = result.list.First();
                    }

                    log.InfoFormat("Customer {0} successfully loaded from Central.", customerNumber);

                    // Cleared after resultCustomer is assigned, so the loop ends only once the
                    // result has been stored.
                    isWaiting = false;
                },
                OnErrorAfterExecution = (x) =>
                {
                    log.ErrorFormat("Unable to get customer {0} from Central.", customerNumber);
                    isWaiting = false;
                }
            };

            // Hands the task to the central runner; the callbacks above run when it executes it.
            central.AddTask(task);

            // Polls every 100 ms on the calling thread and ends only when a callback clears
            // isWaiting.
            while (isWaiting)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (resultCustomer != null)
            {
                // Converts the server's customer record into the local CustomerEntry shape.
                entry = resultCustomer.Customer.ToCustomerEntry();
            }

            return entry;
        }

        /// <summary>
        /// Same lookup as GetCustomer(string).
        /// </summary>
        public CustomerEntry GetCustomerFromCentral(string customerNumber)
        {
            return GetCustomer(customerNumber);
        }

        /// <summary>
        /// The contract-customer overloads default exactMatch to false.
        /// </summary>
        public CustomerEntry GetContractCustomer(CustomerListEntry customer)
        {
            return GetContractCustomer(customer.CustomerNumber, false);
        }

        public CustomerEntry GetContractCustomer(CustomerListEntry customer, bool exactMatch)
        {
            return GetContractCustomer(customer.CustomerNumber, exactMatch);
        }

        public CustomerEntry GetContractCustomer(string customerNumber)
        {

            return GetContractCustomer(customerNumber, false);
        }

        /// <summary>
        /// Same lookup as GetContractCustomer(string), with exactMatch false.
        /// </summary>
        public CustomerEntry GetContractCustomerFromCentral(string customerNumber)
        {
            return GetContractCustomer(customerNumber);
        }

        /// <summary>
        /// Same flow as GetCustomer but against the contract-customer endpoint, with a wider query
        /// and a client-side match on the number.
        /// </summary>
        public CustomerEntry GetContractCustomer(string customerNumber, bool exactMatch)
        {
            var entry = new CustomerEntry() { Name = "", CustomerNumber = "", Enable = false };


            if (string.IsNullOrWhiteSpace(customerNumber) || !CentralEnable)
            {
                return entry;
            }



            CentralCustomerResult? resultCustomer = null;
            bool isWaiting = true;
            var central = Cashier.Central;
            // Requests up to 1000 hits and passes exactMatch through. The callback below then
            // keeps only an item whose CustomerNumber equals the input, so for input "12" a
            // returned "120" is ignored.
            var task = new CentralAPI.Model.CentralTask<CentralCustomersResult>
            {
                RequestURI = "api/v2/customers/findcontractcustomer",
                ExecuteAfter = DateTime.Now,
                IsRecurring = false,
                Data = new CentralAPI.Model.CentralTaskData
                {
                    Data = new CustomerSearchQuery
                    {
                        SearchPhrase = customerNumber,
                        SearchType = CustomerSearchType.CustomerNumber,
                        PageSize = 1000,
                        ExactMatch = exactMatch
                    }
                },
                OperationType = CentralAPI.Model.CentralTaskOperationType.TypePost,
                OnExecution = (x) =>
                {
                    log.Info($"Requesting customer {customerNumber}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                },
                OnOKAfterExecution = (x) =>
                {
                    var result = (x.TaskResult.Result as CentralCustomersResult);

                    if (result.list.Count > 0)
                    {
                        // Uses ordinal, case-sensitive string equality. If no item matches,
                        // resultCustomer stays null and the empty entry is returned.
                        resultCustomer = result.list.FirstOrDefault(e => e.CustomerNumber == customerNumber);
                    }

                    log.InfoFormat("Customer {0} successfully loaded from Central.", customerNumber);

                    isWaiting = false;
                },
                OnErrorAfterExecution = (x) =>
                {
                    log.ErrorFormat("Unable to get customer {0} from Central.", customerNumber);
                    isWaiting = false;
                }
            };

            central.AddTask(task);

            while (isWaiting)
            {
                System.Threading.Thread.Sleep(100);
            }

            if (resultCustomer != null)
            {
                entry = resultCustomer.Customer.ToCustomerEntry();
            }

            return entry;
        }

        public Dictionary<string, CustomerListEntry> GetCustomerList()
        {
            // Empty filter with an AllFields search, sent to the find endpoint as a single
            // request.
            return GetCustomerList("", CustomerSearchType.AllFields);
        }

        /// <summary>
        /// Returns customers keyed by customer number. The filter and search type go to the server
        /// unchanged; there is no client-side filtering here, unlike the contract list.
        /// </summary>
        public Dictionary<string, CustomerListEntry> GetCustomerList(string filterText, CustomerSearchType searchType)
        {
            var data = new Dictionary<string, CustomerListEntry>();

            if (!CentralEnable)
            {
                return data;
            }

            CentralCustomersResult? resultCustomers = null;
            bool isWaiting = true;
            var central = Cashier.Central;
            // PageSize 50 with no ExactMatch, and only this one page is requested, so at most one
            // page of results is returned.
            var task = new CentralAPI.Model.CentralTask<CentralCustomersResult>
            {
                RequestURI = "api/v2/customers/find",
                ExecuteAfter = DateTime.Now,
                IsRecurring = false,
                Data = new CentralAPI.Model.CentralTaskData
                {
                    Data = new CustomerSearchQuery
                    {
                        SearchPhrase = filterText,
                        SearchType = searchType,
                        PageSize = 50
                    }
                },
                OperationType = CentralAPI.Model.CentralTaskOperationType.TypePost,
                OnExecution = (x) =>
                {
                    log.Info($"Requesting customers. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                },
                OnOKAfterExecution = (x) =>
                {
                    var result = (x.TaskResult.Result as CentralCustomersResult);

                    resultCustomers = result;

                    log.InfoFormat("Customers successfully loaded from Central.");

                    isWaiting = false;
                },
                OnErrorAfterExecution = (x) =>
                {
                    log.Error("Unable to get customers.");
                    isWaiting = false;
                }
            };

            central.AddTask(task);

            while (isWaiting)
            {
                // Polls every 10 ms, a tenth of GetCustomer's interval.
                System.Threading.Thread.Sleep(10);
            }

            if (resultCustomers != null)
            {
                // Dictionary.Add throws ArgumentException if two results share a customer number.
                // An empty list yields an empty dictionary.
                resultCustomers.list.ForEach(e =>
                {
                    data.Add(e.CustomerNumber, new CustomerListEntry(e));
                });
            }



            return data;
        }

        /// <summary>
        /// Lists contract customers keyed by customer number, requesting one page of up to 500. For
        /// AllFields searches it filters the results again on the client.
        /// </summary>
        public Dictionary<string, CustomerListEntry> GetContractCustomerList(string filterText, CustomerSearchType searchType)
        {
            var data = new Dictionary<string, CustomerListEntry>();

            if (!CentralEnable)
            {
                return data;
            }

            CentralCustomersResult? resultCustomers = null;
            bool isWaiting = true;

            // Built outside the task so the OnExecution callback can log it as JSON at debug
            // level.
            CustomerSearchQuery query = new()
            {
                SearchPhrase = filterText,
                SearchType = searchType,
                PageSize = 500
            };

            var central = Cashier.Central;
            var task = new CentralAPI.Model.CentralTask<CentralCustomersResult>
            {
                RequestURI = "api/v2/customers/findcontractcustomer",
                ExecuteAfter = DateTime.Now,
                IsRecurring = false,
                Data = new CentralAPI.Model.CentralTaskData
                {
                    Data = query
                },
                OperationType = CentralAPI.Model.CentralTaskOperationType.TypePost,
                OnExecution = (x) =>
                {
                    log.Info($"Requesting contract customers. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                    // Serialises the outgoing query only for the debug log.
                    log.Debug(CentralAPI.Util.ToJson(query));
                },
                OnOKAfterExecution = (x) =>
                {
                    var result = (x.TaskResult.Result as CentralCustomersResult);

                    resultCustomers = result;

                    log.InfoFormat("Contract customers successfully loaded from Central.");

                    isWaiting = false;
                },
                OnErrorAfterExecution = (x) =>
                {
                    log.Error("Unable to get Contract customers.");
                    isWaiting = false;
                }
            };

            central.AddTask(task);

            while (isWaiting)
            {
                System.Threading.Thread.Sleep(10);
            }

            if (resultCustomers != null)
            {
                // For AllFields, a returned customer is kept if any listed field contains the
                // lower-cased filter. For example, filter "Lund" becomes "lund" and matches City
                // "LUND" or Note "near lund". An empty filter keeps every customer with at least
                // one non-null listed field, since Contains("") is true.
                if (searchType == CustomerSearchType.AllFields && resultCustomers.list != null)
                {
                    // ToLower uses the current culture on both sides, so matching is
                    // case-insensitive under that culture's rules.
                    var ftext = filterText.ToLower();
                    //workaround, full search does not work in this query..
                    //..looks like people expect all fields to be searched...so I filter it here.
                    foreach (var e in resultCustomers.list.Where(e =>
                        (e.Customer.Name != null && e.Customer.Name.ToLower().Contains(ftext)) ||
                        (e.Customer.CustomerNumber != null && e.Customer.CustomerNumber.ToLower().Contains(ftext)) ||
                        (e.Customer.Address1 != null && e.Customer.Address1.ToLower().Contains(ftext)) ||
                        (e.Customer.Address2 != null && e.Customer.Address2.ToLower().Contains(ftext)) ||
                        (e.Customer.City != null && e.Customer.City.ToLower().Contains(ftext)) ||
                        (e.Customer.Country != null && e.Customer.Country.ToLower().Contains(ftext)) ||
                        (e.Customer.Email != null && e.Customer.Email.ToLower().Contains(ftext)) ||
                        (e.Customer.Fax != null && e.Customer.Fax.ToLower().Contains(ftext)) ||
                        (e.Customer.IdentityNo != null && e.Customer.IdentityNo.ToLower().Contains(ftext)) ||
                        (e.Customer.MemberGroup != null && e.Customer.MemberGroup.ToLower().Contains(ftext)) ||
                        (e.Customer.Mobile != null && e.Customer.Mobile.ToLower().Contains(ftext)) ||
                        (e.Customer.Note != null && e.Customer.Note.ToLower().Contains(ftext)) ||
                        (e.Customer.PostCode != null && e.Customer.PostCode.ToLower().Contains(ftext)) ||
                        (e.Customer.Telephone1 != null && e.Customer.Telephone1.ToLower().Contains(ftext)) ||
                        (e.Customer.Telephone2 != null && e.Customer.Telephone2.ToLower().Contains(ftext))))
                    {
                        // Keys by the result item's CustomerNumber, so a duplicate number makes
                        // Dictionary.Add throw.
                        data.Add(e.CustomerNumber, new CustomerListEntry(e));
                    };
                }
                else
                {
                    // Other search types keep every returned item as the server filtered it.
                    resultCustomers.list.ForEach(e =>
                    {
                        data.Add(e.CustomerNumber, new CustomerListEntry(e));

                    });

                }

            }


            return data;
        }

        public Dictionary<string, CustomerListEntry> GetContractCustomerList()
        {
            // Empty filter with AllFields, which by the rule above keeps every returned contract
            // customer that has a non-null searched field.
            return GetContractCustomerList("", CustomerSearchType.AllFields);
        }

        public DateTime LastSyncTime { get { return DateTime.Now; } set { } }

        public void ResetExistsInCentral()
        {
        }

        public event EventHandler<ProgressEventArgs> ProgressUpdated;

        /// <summary>
        /// Sends one customer to the server and blocks until the task finishes. It throws
        /// OnlineCustomerException if the task fails or the server reports the item as
        /// unsuccessful; null input or a disabled central returns without a request.
        /// </summary>
        public void StoreCustomer(CustomerEntry e)
        {
            if (e == null || !CentralEnable)
            {
                return;
            }

            bool isWaiting = true;
            bool hasError = false;
            string errorMessage = "";
            List<CentralCustomer> list = new List<CentralCustomer>();



            // The payload is a list even for a single customer; the response is also read as a
            // list of per-item results.
            list.Add(CentralCustomer.Convert(e));


            CentralCustomersResult? resultCustomers = null;
            var central = Cashier.Central;
            var task = new CentralAPI.Model.CentralTask<CentralCustomersResult>
            {
                RequestURI = "api/v2/customers",
                ExecuteAfter = DateTime.Now,
                IsRecurring = false,
                Data = new CentralAPI.Model.CentralTaskData
                {
                    Data = list,
                },
                OperationType = e.DatastoreId < 1 ? CentralAPI.Model.CentralTaskOperationType.TypePost : CentralAPI.Model.CentralTaskOperationType.TypeUpdate,
                OnExecution = (x) =>
                {
                    log.Info($"Updating customers. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                },
                OnOKAfterExecution = (x) =>
                {
                    var result = (x.TaskResult.Result as CentralCustomersResult);

                    resultCustomers = result;

                    // The task can succeed while an item fails. The first item with Success false
                    // marks the call as failed, taking its first ExtraInformation text, or an
                    // empty message if there is none.
                    var resultCustomer = result.list.FirstOrDefault(c => !c.Success);

                    if (resultCustomer != null)
                    {
                        hasError = true;
                        errorMessage = resultCustomer.ExtraInformation.FirstOrDefault() ?? "";
                    }

                    isWaiting = false;
                },
                OnErrorAfterExecution = (x) =>
                {
                    log.Error("Unable to update customers.");
                    hasError = true;
                    // Message passed through Manager.Tr for the interface language.
                    errorMessage = Manager.Tr("Kunde inte uppdatera kund");
                    isWaiting = false;
                }
            };

            central.AddTask(task);

            while (isWaiting)
            {
                System.Threading.Thread.Sleep(10);
            }

            // Thrown on the calling thread after the wait rather than inside the callback, so
            // callers of StoreCustomer can catch it.
            if (hasError)
            {
                throw new CustomerConnector.OnlineCustomerException(errorMessage);
            }
        }




        /// <summary>
        /// Asks the server for the next free customer number. When CentralEnable is false, returns
        /// "0" without sending a request.
        /// </summary>
        public string GetNextCustomerNumber()
        {
            // Default returned when the central customer feature is off.
            NewCustomerNumberEntry? result = new NewCustomerNumberEntry() { customerNumber = "0" };


            if (CentralEnable)
            {
                bool isWaiting = true;
                bool hasError = false;
                string errorMessage = "";

                var central = Cashier.Central;
                // GET with an empty data payload; the response is typed as NewCustomerNumberEntry.
                var task = new CentralAPI.Model.CentralTask<NewCustomerNumberEntry>
                {
                    RequestURI = "api/v2/customers/nextcustomernumber",
                    ExecuteAfter = DateTime.Now,
                    IsRecurring = false,
                    Data = new CentralAPI.Model.CentralTaskData
                    {
                    },
                    OperationType = CentralAPI.Model.CentralTaskOperationType.TypeGet,
                    OnExecution = (x) =>
                    {
                        log.Info($"Updating customers. After:{x.ExecuteAfter} Url:{x.RequestURI}");
                    },
                    OnOKAfterExecution = (x) =>
                    {
                        // Replaces the default entry with the server's response.
                        result = (x.TaskResult.Result as NewCustomerNumberEntry);

                        isWaiting = false;
                    },
                    OnErrorAfterExecution = (x) =>
                    {
                        log.Error("Unable to get next free customer number from Central.");
                        hasError = true;
                        errorMessage = Manager.Tr("Kunde inte hämta nästa lediga kundnummer");
                        isWaiting = false;
                    }
                };

                central.AddTask(task);

                while (isWaiting)
                {
                    System.Threading.Thread.Sleep(10);
                }

                // A failed task throws here; on success the server's number is returned below.
                if (hasError)
                {
                    throw new CustomerConnector.OnlineCustomerException(errorMessage);
                }


            }

            return result.customerNumber;
        }


        public void SyncAllCustomers()
        {
        }

        public void Update(CustomerListEntry customer)
        {
            throw new NotImplementedException();
        }

    }
}
