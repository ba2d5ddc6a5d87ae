/*
 * Normalises customer records from three sources (a cashier-side customer, a member card list
 * entry and a central customer lookup result) into one row type, `CustomerListEntry`, whose flags
 * record where the row came from. `ProgressEventArgs` carries a message and a step count for
 * reporting progress of a multi-step operation.
 */
using System;

using Dradario.Lagerkoll.CentralServiceLibrary;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class CustomerListEntry
    {
        /// <summary>
        /// Rows built from a cashier customer always have `ExistsInCashier` set to true, while the
        /// central flag comes from the record itself.
        /// </summary>
        public CustomerListEntry(CustomerEntry cust)
        {
            CustomerNumber = cust.CustomerNumber;
            Name = cust.Name;
            CorporateIdentity = cust.CorporateIdentity;
            ExistsInCashier = true;
            ExistsInCentral = cust.ExistsInCentral;
            Active = cust.Enable;
            DatastoreId = cust.DatastoreId;
            // The cashier-side updated flag mirrors the entry's `SyncToCentral` value.
            UpdatedInCashier = cust.SyncToCentral;
            Blocked = cust.Blocked;
        }

        public CustomerListEntry(MemberCardListEntry cust)
        {
            CustomerNumber = cust.MemberNo;
            Name = cust.Name;
            CorporateIdentity = cust.IdentityNo;
            ExistsInCashier = false;
            ExistsInCentral = true;
            UpdatedInCentral = true;
            Active = true;
            // Zero matches `ExistsInCashier` being false for member card rows.
            DatastoreId = 0;
            // A member card entry is listed as active and not blocked.
            Blocked = false;
        }
        
        /// <summary>
        /// Only this constructor sets `Origin`; the source flags and `DatastoreId` keep their
        /// defaults of false and 0.
        /// </summary>
        public CustomerListEntry(CustomerConnector.CentralCustomerResult cust)
        {
            CustomerNumber = cust.CustomerNumber;
            Name = cust.Customer.Name;
            Active = true;
            CorporateIdentity = cust.Customer.IdentityNo;
            Origin = cust.Customer.Origin;
            Blocked = cust.Customer.Blocked;
        }

        public string CustomerNumber { get; set; }
        public string Name { get; set; }
        public string CorporateIdentity { get; set; }
        public bool Active { get; set; }
        public bool ExistsInCentral { get; set; }
        public bool ExistsInCashier { get; set; }
        public bool UpdatedInCentral { get; set; }
        public bool UpdatedInCashier { get; set; }
        public int DatastoreId { get; set; }
        /// <summary>
        /// No constructor here sets `CentralMemberNo`, so it stays null until assigned.
        /// </summary>
        public string CentralMemberNo { get; set; }
        public string Origin { get; set; }
        public bool Blocked { get; set; }
    }

    /// <summary>
    /// Klass för informera om förlopp i transaktionskoppling mot huvudkontor
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Meddelandetext
        /// </summary>
        public String Message { get; set; }
        /// <summary>
        /// Totalt antal steg
        /// </summary>
        public Int32 TotalSteps { get; set; }
        /// <summary>
        /// Aktuellt steg
        /// </summary>
        public Int32 CurrentStep { get; set; }
    }
}
