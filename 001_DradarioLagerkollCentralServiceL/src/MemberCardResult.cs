/*
 * Data contracts for member card operations: a single-card result, a multi-card result, a reduced
 * list entry with its own list result, and the card type enum. MemberCardEntry is the full record
 * sent in both directions, as the input to AddMemberCard and inside the results. Each result
 * constructor starts Status at Ok and creates an empty card or list, so code that builds a result
 * can fill it without a null check. A deserialized object does not run its constructor and holds
 * only what arrived in the message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class MemberCardResult : Result
    {
        public MemberCardResult()
        {
            Status = ResultStatusEnum.Ok;
            Message = "";
            MemberCard = new MemberCardEntry();
        }

        [DataMember]
        public MemberCardEntry MemberCard { get; set; }
    }

    [DataContract]
    public class MemberCardEntry
    {

        /// <summary>
        /// MemberCardEntry keeps card fields (numbers, credit, type, dates) and the holder's
        /// personal and contact fields in one flat record; its DateTime members are
        /// DateTime.MinValue in a new instance.
        /// </summary>
        [DataMember]
        public int MemberId { get; set; }

        [DataMember]
        public string MemberNo { get; set; }

        [DataMember]
        public long MemberReferenceNo { get; set; }

        /// <summary>
        /// DebtAmount, CreditLimitAmount, CreditRenewalAmount and CreditRenewalDays are carried as
        /// plain values; nothing here relates them to each other or checks their ranges.
        /// </summary>
        [DataMember]
        public decimal DebtAmount { get; set; }

        [DataMember]
        public decimal CreditLimitAmount { get; set; }

        [DataMember]
        public decimal CreditRenewalAmount { get; set; }

        [DataMember]
        public int CreditRenewalDays { get; set; }

        [DataMember]
        public DateTime CreditSetDate { get; set; }

        [DataMember]
        public MemberCardTypeEnum MemberCardType { get; set; }

        [DataMember]
        public bool CreditLimitEnabled { get; set; }

        [DataMember]
        public bool Locked { get; set; }

        [DataMember]
        public DateTime DateValid { get; set; }

        [DataMember]
        public DateTime DateAdded { get; set; }

        [DataMember]
        public DateTime TimeUpdated { get; set; }

        [DataMember]
        public int TotalNumberOfSales { get; set; }

        [DataMember]
        public int PersonId { get; set; }

        [DataMember]
        public string IdentityNo { get; set; }

        [DataMember]
        public string PersonReference { get; set; }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Telephone1 { get; set; }

        [DataMember]
        public string Telephone2 { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string Fax { get; set; }

        [DataMember]
        public string Address1 { get; set; }

        [DataMember]
        public string Address2 { get; set; }

        [DataMember]
        public string PostCode { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Country { get; set; }
        
        [DataMember]
        public string FreeText { get; set; }

        [DataMember]
        public int MemberGroupId { get; set; }

        [DataMember]
        public string MemberGroupName { get; set; }

        [DataMember]
        public string MemberNote { get; set; }

        [DataMember]
        public bool PermitsCommercial { get; set; }

        [DataMember]
        public decimal VatRate { get; set; }

        [DataMember]
        public string PaymentCode { get; set; }
    }

    [DataContract]
    public class MultipleMemberCardResult : Result
    {
        public MultipleMemberCardResult()
        {
            Status = ResultStatusEnum.Ok;
            Message = "";
            MemberCards = new List<MemberCardEntry>();
        }

        [DataMember]
        public List<MemberCardEntry> MemberCards { get; set; }
    }
    
    [DataContract]
    public class MemberCardListEntryResult : Result
    {
        
        public MemberCardListEntryResult()
        {
            Status = ResultStatusEnum.Ok;
            Message = "";
            MemberCardList = new List<MemberCardListEntry>();
        }

        [DataMember]
        public List<MemberCardListEntry> MemberCardList { get; set; }

    }
    
    /// <summary>
    /// Reduced view of a card with only identity number, member number, type and name, as carried
    /// in MemberCardListEntryResult by GetChangedMemberCardList.
    /// </summary>
    [DataContract]
    public class MemberCardListEntry 
    {
        [DataMember]
        public string IdentityNo { get; set; }
        [DataMember]
        public string MemberNo { get; set; }
        [DataMember]
        public MemberCardTypeEnum MemberCardType { get; set; }
        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// Card types are sent by member name. The implicit values run from Debit as 0 to
    /// CustomerCardVatFree as 7, so adding new members at the end leaves the existing values
    /// unchanged.
    /// </summary>
    [DataContract]
    public enum MemberCardTypeEnum
    {
        [EnumMember]
        Debit,

        [EnumMember]
        Gift,

        [EnumMember]
        Value,

        [EnumMember]
        Prepay,

        [EnumMember]
        Member,

        /// <summary>
        /// AllTypes is a member like the others, so any card, result or argument typed
        /// MemberCardTypeEnum may carry it.
        /// </summary>
        [EnumMember]
        AllTypes,
        
        [EnumMember]
        CashRefundSlip,

        /// <summary>Customer card whose sales are VAT free (the customer connector syncs it like Member).</summary>
        [EnumMember]
        CustomerCardVatFree
    }
}
