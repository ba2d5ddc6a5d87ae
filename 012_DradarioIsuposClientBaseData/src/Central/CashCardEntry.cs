/*
 * Holds a member's cash card as known centrally: identity and contact data, credit settings and
 * validity. Remaining credit and usability are derived from those fields.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CashCardEntry
    {
        public string MemberNo { get; set; }
        public string CustomerNumber { get; set; }
        public long MemberReferenceNo { get; set; }
        public decimal DebtAmount { get; set; }
        public decimal CreditLimitAmount { get; set; }
        public decimal CreditRenewalAmount { get; set; }
        /// <summary>
        /// With a limit, remaining credit is limit minus debt floored at zero, so 500 and 200 give
        /// 300, and 500 and 650 give 0. Without a limit it is -1.
        /// </summary>
        public decimal CreditLeft => CreditLimitEnabled ? Math.Max(CreditLimitAmount - DebtAmount, decimal.Zero) : decimal.MinusOne;
        /// <summary>
        /// A card counts as valid only when it is not locked and DateValid is not earlier than now.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (Locked) { return false; }
                // Compares with DateTime.Now, so DateValid is read as local time and the card
                // stays valid up to the exact moment stored.
                if (DateValid < DateTime.Now) { return false; }
                return true;
            }
        }
        public int CreditRenewalDays { get; set; }
        public DateTime CreditSetDate { get; set; }
        public MemberCardTypeEnum MemberCardType { get; set; }
        public bool CreditLimitEnabled { get; set; }
        public bool Locked { get; set; }
        public DateTime DateValid { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime TimeUpdated { get; set; }
        public int TotalNumberOfSales { get; set; }
        public string IdentityNo { get; set; }
        public string PersonReference { get; set; }
        public string Company { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string FreeText { get; set; }
        public string MemberGroupName { get; set; }
        public string MemberNote { get; set; }
        public bool PermitsCommercial { get; set; }
        public decimal VatRate { get; set; }
        public string PaymentCode { get; set; }
    }
}
