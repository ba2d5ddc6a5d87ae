/*
 * Result of an AID lookup: the provider name and the bookkeeping account for the payment.
 */
namespace Dradario.Isupos.Client.Base.Modules.EMV
{
    public class RIDInfo
    {
        public string Provider { get; set; }
        public int? BookkeepingAccount { get; set; }
    }
}
