/*
 * WCF service contract covering articles, sales receipts, member cards, warehouse data entries,
 * personnel events, license info and a ping. Every operation takes a username and a password as
 * its first two arguments, so credentials are passed with each call. Each operation returns Result
 * or a subclass of it, whose Status and Message report the outcome alongside any payload.
 * Parameter names become element names in the operation's messages, so renaming one changes the
 * contract.
 */
using System.ServiceModel;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [ServiceContract]
    public interface IIsupos3Service
    {
        [OperationContract]
        GetArticleResult GetArticle(
            string username, string password,
            string articleNumber);

        [OperationContract]
        RegisterSaleResult RegisterSale(
            string username,
            string password,
            ReceiptEntry receipt);

        [OperationContract]
        GetReceiptResult GetReceipt(
            string username,
            string password,
            string ReceipNumber);

        /// <summary>
        /// The three list operations return only strings; GetArticle is the operation that returns
        /// a full ArticleEntry for a given article number.
        /// </summary>
        [OperationContract]
        GetArticleListResult GetAllArticleList(
            string username,
            string password);

        /// <summary>
        /// ChangedAfter is a DateTime filter, and the same GetArticleListResult type is shared with
        /// GetChangedArticleInfoList at the end of the contract.
        /// </summary>
        [OperationContract]
        GetArticleListResult GetChangedArticleList(
            string username,
            string password,
            System.DateTime ChangedAfter);

        [OperationContract]
        AddArticleResult AddArticle(
           string username,
           string password,
           ArticleEntry article
            , string CashierName);

        [OperationContract]
        UpdateArticleResult UpdateArticle(
            string username,
            string password,
            ArticleEntry article
            , string CashierName);

        [OperationContract]
        PingResult Ping(
            string username,
            string password);

        [OperationContract]
        GetLicenseInfoResult GetLicenseInfo(
            string username,
            string password);

        [OperationContract]
        MemberCardResult GetMemberCard(
            string username,
            string password,
            string MemberCardNo);
        
        /// <summary>
        /// SearchMemberCard and GetChangedMemberCardList take a MemberCardTypeEnum, whose members
        /// include AllTypes alongside the concrete card types.
        /// </summary>
        [OperationContract]
        MultipleMemberCardResult SearchMemberCard(
            string username,
            string password,
            string SearchTerm,
            MemberCardTypeEnum CardType);
        
        [OperationContract]
        MemberCardResult AddMemberCard(
            string username,
            string password,
            MemberCardEntry MemberCardDetails);

        [OperationContract]
        MemberCardResult IncreaseCreditOnMemberCard(
            string username,
            string password,
            string MemberCardNo,
            decimal Amount);
        
        /// <summary>
        /// Takes two card numbers and returns a list of cards rather than a single
        /// MemberCardResult.
        /// </summary>
        [OperationContract]
        MultipleMemberCardResult ConnectMember(
            string username, 
            string password, 
            string MemberCardNo1, 
            string MemberCardNo2);

        [OperationContract]
        MemberCardListEntryResult GetChangedMemberCardList(string username,
            string password, MemberCardTypeEnum cardType, System.DateTime ChangedAfter);

        [OperationContract]
        GetWarehouseDataEntryListResult GetWarehouseDataEntryList(string username,
         string password, int RowType);

        [OperationContract]
        GetWarehouseDataEntryResult GetWarehouseDataEntry(string username,
          string password, int EntryId);

        /// <summary>
        /// Writes an entry's bytes together with its RowType, Tag and ChangeBy; KeyLock is passed
        /// with the EntryId, and AquireWarehouseDataEntry is the operation whose result carries a
        /// LockKey.
        /// </summary>
        [OperationContract]
        Result StoreWarehouseDataEntry(string username,
            string password,
            int EntryId,
            string KeyLock,
            int RowType, byte[] data, string Tag, string ChangeBy);

        [OperationContract]
        AquireWarehouseDataEntryResult AquireWarehouseDataEntry(string username,
            string password, int EntryId);

        [OperationContract]
        Result DeleteWarehouseDataEntry(string username,
            string password, int EntryId, string KeyLock);
        [OperationContract]
        Result RegisterPersonnelEvent(string username,
            string password, string Identifier, 
            PersonnelEventTypeEnum EventType, System.DateTime EventTime);
        [OperationContract]
        GetArticleListResult GetChangedArticleInfoList(
         string username,
         string password,
         System.DateTime ChangedAfter);
    }
}
