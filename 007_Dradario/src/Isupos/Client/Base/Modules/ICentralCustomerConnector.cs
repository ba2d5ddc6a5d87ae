/*
 * Describes a customer source with local lookups and separate FromCentral variants. Lookups return
 * a CustomerEntry found by list entry or by customer number. List queries return string-keyed
 * dictionaries of CustomerListEntry, which can be narrowed by filter text and a
 * CustomerSearchType. Ordinary customers and contract customers each have a parallel set of
 * methods, and the contract lookups add an exactMatch overload. Sync operations expose their
 * timing through the settable LastSyncTime and the read-only DontSyncBefore, and report progress
 * through the ProgressUpdated event.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules
{
    public interface ICentralCustomerConnector
    {
        void DeleteCustomers();
        DateTime DontSyncBefore { get; }
        void FullCustomerSync();
        CustomerEntry GetCustomer(CustomerListEntry customer);
        CustomerEntry GetCustomer(string customerNumber);
        CustomerEntry GetCustomerFromCentral(string customerNumber);
        CustomerEntry GetContractCustomer(CustomerListEntry customer);
        CustomerEntry GetContractCustomer(string customerNumber);
        CustomerEntry GetContractCustomerFromCentral(string customerNumber);
        CustomerEntry GetContractCustomer(CustomerListEntry customer, bool exactMatch);
        CustomerEntry GetContractCustomer(string customerNumber, bool exactMatch);
        Dictionary<string, CustomerListEntry> GetCustomerList();
        Dictionary<string, CustomerListEntry> GetCustomerList(string filterText, CustomerSearchType searchType);
        Dictionary<string, CustomerListEntry> GetContractCustomerList();
        Dictionary<string, CustomerListEntry> GetContractCustomerList(string filterText, CustomerSearchType searchType);
        DateTime LastSyncTime { get; set; }
        event EventHandler<ProgressEventArgs> ProgressUpdated;
        void ResetExistsInCentral();
        void StoreCustomer(CustomerEntry e);
        void SyncAllCustomers();
        void Update(CustomerListEntry customer);
        string GetNextCustomerNumber();
    }
}
