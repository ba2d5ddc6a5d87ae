/*
 * Maps a payment type and source, with its argument and alias, to an income account number.
 */
namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class IncomeAccountSetting
    {
     
        public string Guid { get; set; }
        public string PaymentType { get; set; }
        public string PaymentSource { get; set; }
        public string PaymentSourceArg1 { get; set; }

        public string PaymentSourceAlias { get; set; }

        public int AccountNumber { get; set; }
    }
}
