namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    /// <summary>
    /// A payment that closes a Fortnox order (FortnoxCloseOrderEntry.Payments). No caller sets or
    /// reads its fields yet.
    /// </summary>
    public class FortnoxPayment
    {
    }
}
