/*
 * Event kinds for the LorbeDor journal, numbered implicitly from zero, so inserting a member
 * shifts the value of every one after it. Several names also appear in PredefinedEventType, but
 * with different numbers.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum LorbeDorEventType
    {
        ApplicationStart,
        ApplicationEnd,
        UserLogin,
        UserLogout,
        OpenCashDrawer,
        CloseCashDrawer,
        XReport,
        ZReport,
        CopyZReport,
        SalesReceipt,
        ReturnReceipt,
        CopyReceipt,
        DisposeReceipt,
        ProformaReceipt,
        SuspendTransaction,
        ResumeTransaction,
        AbortTransaction,
        ExportJournal,
        FailedLogin,
        CashFloatIn,
        CashFloatOut,
        PriceChange
    }
}
