/*
 * Immutable postal address nested in VippsShippingDetails. It holds two address lines, City,
 * Contry and PostCode, each stored exactly as passed with no checks.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class VippsShippingAddress
    {
        public VippsShippingAddress(string addressLine1, string addressLine2, string city, string contry, string postCode)
        {
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            City = city;
            Contry = contry;
            PostCode = postCode;
        }

        public string AddressLine1 { get; }
        public string AddressLine2 { get; }
        public string City { get; }
        public string Contry { get; }
        public string PostCode { get; }
    }
}
