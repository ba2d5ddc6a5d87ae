// Stand-in for the central server's SOAP service (IIsupos3Service of part 001, Isupos3Integration.svc):
// holds the articles, member/value cards, warehouse entries (parked receipts) and personnel events it
// is sent, and answers from them. Every call checks the username and password it was started with.
// The licence info always refuses: no licence is made here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Dradario.Lagerkoll.CentralServiceLibrary;

namespace StandIns
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class Isupos3Service : IIsupos3Service
    {
        public class WarehouseEntry
        {
            public int RowType;
            public byte[] Data;
            public string Tag, LastChangedBy, LockKey;
            public DateTime LastChangedTime;
        }

        private readonly string _username, _password;
        public Dictionary<string, ArticleEntry> Articles { get; } = new Dictionary<string, ArticleEntry>();
        public Dictionary<string, MemberCardEntry> MemberCards { get; } = new Dictionary<string, MemberCardEntry>();
        public Dictionary<int, WarehouseEntry> WarehouseEntries { get; } = new Dictionary<int, WarehouseEntry>();
        /// <summary>Personnel events as (identifier, check-in or check-out, time).</summary>
        public List<Tuple<string, PersonnelEventTypeEnum, DateTime>> PersonnelEvents { get; } = new List<Tuple<string, PersonnelEventTypeEnum, DateTime>>();

        public Isupos3Service(string username, string password)
        {
            _username = username;
            _password = password;
        }

        private T Answer<T>(string username, string password, Func<T> work) where T : Result, new()
        {
            if (username != _username || password != _password)
                return Error<T>("Fel användarnamn eller lösenord");
            lock (this)
                return work();
        }

        private static T Error<T>(string message) where T : Result, new()
        {
            return new T { Status = ResultStatusEnum.Error, Message = message };
        }

        public GetLicenseInfoResult GetLicenseInfo(string username, string password)
        {
            return Error<GetLicenseInfoResult>("Ingen licens");
        }

        public GetArticleResult GetArticle(string username, string password, string articleNumber)
        {
            return Answer(username, password, () => Articles.TryGetValue(articleNumber ?? "", out ArticleEntry article)
                ? new GetArticleResult { Article = article }
                : Error<GetArticleResult>("Artikeln finns inte: " + articleNumber));
        }

        public AddArticleResult AddArticle(string username, string password, ArticleEntry article, string CashierName)
        {
            return Answer(username, password, () =>
            {
                if (string.IsNullOrWhiteSpace(article?.ArticleNumber) || Articles.ContainsKey(article.ArticleNumber))
                    return Error<AddArticleResult>("Artikeln finns redan eller saknar nummer: " + article?.ArticleNumber);
                article.LastModified = DateTime.Now;
                Articles[article.ArticleNumber] = article;
                return new AddArticleResult();
            });
        }

        public UpdateArticleResult UpdateArticle(string username, string password, ArticleEntry article, string CashierName)
        {
            return Answer(username, password, () =>
            {
                if (article?.ArticleNumber == null || !Articles.ContainsKey(article.ArticleNumber))
                    return Error<UpdateArticleResult>("Artikeln finns inte: " + article?.ArticleNumber);
                article.LastModified = DateTime.Now;
                Articles[article.ArticleNumber] = article;
                return new UpdateArticleResult();
            });
        }

        public MemberCardResult GetMemberCard(string username, string password, string MemberCardNo)
        {
            return Answer(username, password, () => MemberCards.TryGetValue(MemberCardNo ?? "", out MemberCardEntry card)
                ? new MemberCardResult { MemberCard = card }
                : Error<MemberCardResult>("Kortet finns inte: " + MemberCardNo));
        }

        /// <summary>Adds the card, or replaces the one with its number (keeping its id, date added and sales).</summary>
        public MemberCardResult AddMemberCard(string username, string password, MemberCardEntry MemberCardDetails)
        {
            return Answer(username, password, () =>
            {
                if (string.IsNullOrWhiteSpace(MemberCardDetails?.MemberNo))
                    return Error<MemberCardResult>("Kortnummer saknas");
                MemberCardEntry card = MemberCardDetails;
                if (MemberCards.TryGetValue(card.MemberNo, out MemberCardEntry old))
                {
                    card.MemberId = old.MemberId;
                    card.DateAdded = old.DateAdded;
                    card.TotalNumberOfSales = old.TotalNumberOfSales;
                }
                else
                {
                    card.MemberId = MemberCards.Count + 1;
                    card.DateAdded = DateTime.Now;
                }
                card.TimeUpdated = DateTime.Now;
                MemberCards[card.MemberNo] = card;
                return new MemberCardResult { MemberCard = card };
            });
        }

        /// <summary>Tops up a card's value (its credit limit amount).</summary>
        public MemberCardResult IncreaseCreditOnMemberCard(string username, string password, string MemberCardNo, decimal Amount)
        {
            return Answer(username, password, () =>
            {
                if (!MemberCards.TryGetValue(MemberCardNo ?? "", out MemberCardEntry card))
                    return Error<MemberCardResult>("Kortet finns inte: " + MemberCardNo);
                card.CreditLimitAmount += Amount;
                card.TimeUpdated = DateTime.Now;
                return new MemberCardResult { MemberCard = card };
            });
        }

        public MemberCardListEntryResult GetChangedMemberCardList(string username, string password, MemberCardTypeEnum cardType, DateTime ChangedAfter)
        {
            return Answer(username, password, () => new MemberCardListEntryResult
            {
                MemberCardList = MemberCards.Values
                    .Where(c => (cardType == MemberCardTypeEnum.AllTypes || c.MemberCardType == cardType) && c.TimeUpdated > ChangedAfter)
                    .Select(c => new MemberCardListEntry
                    {
                        IdentityNo = c.IdentityNo,
                        MemberNo = c.MemberNo,
                        MemberCardType = c.MemberCardType,
                        Name = string.IsNullOrWhiteSpace(c.Company) ? (c.FirstName + " " + c.LastName).Trim() : c.Company
                    }).ToList()
            });
        }

        public GetWarehouseDataEntryListResult GetWarehouseDataEntryList(string username, string password, int RowType)
        {
            return Answer(username, password, () => new GetWarehouseDataEntryListResult
            {
                WarehouseDataEntryInfoList = WarehouseEntries.Where(e => e.Value.RowType == RowType)
                    .Select(e => new WarehouseDataEntryInfo { EntryId = e.Key, Tag = e.Value.Tag, LastChangedBy = e.Value.LastChangedBy, LastChangedTime = e.Value.LastChangedTime })
                    .ToList()
            });
        }

        public GetWarehouseDataEntryResult GetWarehouseDataEntry(string username, string password, int EntryId)
        {
            return Answer(username, password, () => WarehouseEntries.TryGetValue(EntryId, out WarehouseEntry e)
                ? new GetWarehouseDataEntryResult { EntryId = EntryId, RowType = e.RowType, Data = e.Data, DataLength = e.Data.Length, Tag = e.Tag, LastChangedBy = e.LastChangedBy, LastChangeTime = e.LastChangedTime }
                : Error<GetWarehouseDataEntryResult>("Posten finns inte: " + EntryId));
        }

        /// <summary>Takes the lock on an entry; the key it answers must come with the store or delete that follows.</summary>
        public AquireWarehouseDataEntryResult AquireWarehouseDataEntry(string username, string password, int EntryId)
        {
            return Answer(username, password, () =>
            {
                if (!WarehouseEntries.TryGetValue(EntryId, out WarehouseEntry e))
                    return Error<AquireWarehouseDataEntryResult>("Posten finns inte: " + EntryId);
                e.LockKey = Guid.NewGuid().ToString("N");
                return new AquireWarehouseDataEntryResult { LockKey = e.LockKey, LastChangedBy = e.LastChangedBy, LastChangedTime = e.LastChangedTime };
            });
        }

        /// <summary>Entry id 0 stores a new entry; another id replaces that entry when the lock key is its own.</summary>
        public Result StoreWarehouseDataEntry(string username, string password, int EntryId, string KeyLock, int RowType, byte[] data, string Tag, string ChangeBy)
        {
            return Answer(username, password, () =>
            {
                if (EntryId > 0 && (!WarehouseEntries.TryGetValue(EntryId, out WarehouseEntry old) || old.LockKey != KeyLock))
                    return Error<Result>("Posten är inte låst för ändring: " + EntryId);
                int id = EntryId > 0 ? EntryId : WarehouseEntries.Keys.DefaultIfEmpty(0).Max() + 1;
                WarehouseEntries[id] = new WarehouseEntry { RowType = RowType, Data = data ?? new byte[0], Tag = Tag, LastChangedBy = ChangeBy, LastChangedTime = DateTime.Now };
                return new Result();
            });
        }

        public Result DeleteWarehouseDataEntry(string username, string password, int EntryId, string KeyLock)
        {
            return Answer(username, password, () =>
            {
                if (!WarehouseEntries.TryGetValue(EntryId, out WarehouseEntry old) || old.LockKey != KeyLock)
                    return Error<Result>("Posten är inte låst för ändring: " + EntryId);
                WarehouseEntries.Remove(EntryId);
                return new Result();
            });
        }

        /// <summary>A check-out needs an earlier check-in of the same identifier.</summary>
        public Result RegisterPersonnelEvent(string username, string password, string Identifier, PersonnelEventTypeEnum EventType, DateTime EventTime)
        {
            return Answer(username, password, () =>
            {
                var last = PersonnelEvents.LastOrDefault(p => p.Item1 == Identifier);
                if (EventType == PersonnelEventTypeEnum.Checkout && last?.Item2 != PersonnelEventTypeEnum.Checkin)
                    return Error<Result>(Identifier + " är inte incheckad");
                PersonnelEvents.Add(Tuple.Create(Identifier, EventType, EventTime));
                return new Result();
            });
        }

        // Not called by the client.
        public RegisterSaleResult RegisterSale(string username, string password, ReceiptEntry receipt) => throw new NotSupportedException();
        public GetReceiptResult GetReceipt(string username, string password, string ReceipNumber) => throw new NotSupportedException();
        public GetArticleListResult GetAllArticleList(string username, string password) => throw new NotSupportedException();
        public GetArticleListResult GetChangedArticleList(string username, string password, DateTime ChangedAfter) => throw new NotSupportedException();
        public GetArticleListResult GetChangedArticleInfoList(string username, string password, DateTime ChangedAfter) => throw new NotSupportedException();
        public PingResult Ping(string username, string password) => throw new NotSupportedException();
        public MultipleMemberCardResult SearchMemberCard(string username, string password, string SearchTerm, MemberCardTypeEnum CardType) => throw new NotSupportedException();
        public MultipleMemberCardResult ConnectMember(string username, string password, string MemberCardNo1, string MemberCardNo2) => throw new NotSupportedException();
    }
}
