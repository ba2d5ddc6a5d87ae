namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    /// <summary>
    /// The order differs from MemberCardTypeEnum, so the numeric values do not map between them.
    /// </summary>
    public enum CardTypeEnum : int
    {
        Debit,
        Gift,
        Prepay,
        None,
        CashRefundSlip,
        /// <summary>National health card shown on a row.</summary>
        NationalHealth
    }
}
