/*
 * Journal event codes in the 13000 range, running 13001 to 13025 in sequence. The value is the
 * code itself, so a Z report is 13009 and a copy receipt 13014; a new event needs an unused number
 * in this range.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum PredefinedEventType
    {
        ApplicationStart = 13001,
        ApplicationEnd = 13002,
        UserLogin = 13003,
        UserLogout = 13004,
        OpenCashDrawer = 13005,
        CloseCashDrawer = 13006,
        UpdatePosApplication = 13007,
        XReport = 13008,
        ZReport = 13009,
        SuspendTransaction = 13010,
        ResumeTransaction = 13011,
        SalesReceipt = 13012,
        ReturnReceipt = 13013,
        CopyReceipt = 13014,
        ProformaReceipt = 13015,
        DeliveryReceipt = 13016,
        TrainingReceipt = 13017,
        OtherReports = 13018,
        CashWithdrawal = 13019,
        ExportJournal = 13020,
        PriceChange = 13021,
        PriceLookup = 13022,
        TrainingModeOn = 13023,
        TrainingModeOff = 13024,
        MemoryFull = 13025,
        /// <summary>
        /// Other is set apart at 13999, leaving 13026 to 13998 free.
        /// </summary>
        Other = 13999
    }
}
