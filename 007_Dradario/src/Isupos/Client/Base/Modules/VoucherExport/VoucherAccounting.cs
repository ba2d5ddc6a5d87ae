namespace Dradario.Isupos.Client.Base.Modules.VoucherExport
{
    /// <summary>
    /// The accounting system Central books the end-of-day vouchers in (Cashier.CentralVoucherAccounting):
    /// whether it is on, and its short name for the messages to the cashier.
    /// </summary>
    public class VoucherAccounting
    {
        public bool IsEnabled { get; set; }
        public string ShortName { get; set; }
    }
}
