
/*
 * Receipt recipient with a carrier type, an email address and a mobile phone.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Recipient
    {
        public CarrierType Carrier { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
    }
}
