namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Setting PrintVoucher: when kitchen/order vouchers are printed. The cashier screens only
    /// test for Never.
    /// </summary>
    public enum PrintVoucherEnum
    {
        Never = 0
    }
}
