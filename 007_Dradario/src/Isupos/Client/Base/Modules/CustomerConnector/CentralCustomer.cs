/*
 * Holds a customer in a flat shape and converts it to and from the local CustomerEntry with its
 * nested AddressEntry. ToCustomerEntry copies the contact fields and fills the local-only fields
 * with fixed values. Convert copies the same fields back and ignores the local-only ones, so a
 * CentralCustomer survives a round trip through both methods unchanged. CentralCustomerResult and
 * CentralCustomersResult wrap a single result and a paged list of results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Modules.CustomerConnector
{
    public class CentralCustomer
    {
        public string CustomerNumber { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// Maps to CorporateIdentity on the local entry; Note maps to Description and MemberGroup
        /// to GroupName.
        /// </summary>
        public string IdentityNo { get; set; }
        public string Email { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Note { get; set; }
        public string MemberGroup { get; set; }
        public string Origin { get; set; }
        public bool Blocked { get; set; }
        public Dradario.Isupos.Client.Base.Data.Article.CustomerEntry ToCustomerEntry()
        {
            // The entry is marked as existing in central, with SyncToCentral false and
            // LastCentralSync set to the local time now. Purchase totals, credit left and discount
            // start at zero and the price list is empty, so none of these carry over from any
            // earlier local entry.
            Dradario.Isupos.Client.Base.Data.Article.CustomerEntry ce = new Dradario.Isupos.Client.Base.Data.Article.CustomerEntry
            {
                DatastoreId = 1,
                Address = new Dradario.Isupos.Client.Base.Data.Common.AddressEntry
                {
                    AddressLine1 = Address1,
                    AddressLine2 = Address2,
                    Cellphone = Mobile,
                    City = City,
                    Country = Country,
                    Email = Email,
                    Fax = Fax,
                    Phone1 = Telephone1,
                    Phone2 = Telephone2,
                    Zip = PostCode
                },
                CorporateIdentity = IdentityNo,
                CustomerNumber = CustomerNumber,
                Description = Note,
                Enable = true,
                ExistsInCentral = true,
                LastCentralSync = DateTime.Now,
                Name = Name,
                PriceList = "",
                SyncToCentral = false,
                TotalPurchaseAmount = 0.0M,
                TotaltPurchaseCount = 0,
                CreditLeft = 0.0M,
                Discount = 0.0M,
                GroupName = MemberGroup,
                Origin = Origin,
                Blocked = Blocked
            };
            return ce;
        }
        /// <summary>
        /// data and data.Address must both be non-null, because every address field is read through
        /// data.Address.
        /// </summary>
        public static CentralCustomer Convert(Dradario.Isupos.Client.Base.Data.Article.CustomerEntry data)
        {
            return new CentralCustomer
            {
                Address1 = data.Address.AddressLine1,
                Address2 = data.Address.AddressLine2,
                City = data.Address.City,
                Country = data.Address.Country,
                CustomerNumber = data.CustomerNumber,
                Email = data.Address.Email,
                Fax = data.Address.Fax,
                IdentityNo  =data.CorporateIdentity,
                Mobile = data.Address.Cellphone,
                Name = data.Name,
                Note = data.Description,
                PostCode = data.Address.Zip,
                Telephone1 = data.Address.Phone1,
                Telephone2 = data.Address.Phone2,
                MemberGroup = data.GroupName,
                Origin = data.Origin,
                Blocked= data.Blocked
            };
        }
    }

    /// <summary>
    /// Result for one customer: Success gives the outcome and ExtraInformation holds extra text
    /// lines.
    /// </summary>
    public class CentralCustomerResult
    {
        public CentralCustomer Customer { get; set; }
        public string CustomerNumber { get; set; }
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
    }

    /// <summary>
    /// One page of customer results; list holds one CentralCustomerResult per customer, alongside
    /// the Page, PageSize and Total figures.
    /// </summary>
    public class CentralCustomersResult
    {
        public List<string> ExtraInformation { get; set; }
        public List<CentralCustomerResult> list { get; set; }
        public int Page { get; set; }
        public int Total { get; set; }
        public int PageSize { get; set; }
    }
}
