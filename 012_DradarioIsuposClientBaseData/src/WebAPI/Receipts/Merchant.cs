/*
 * Merchant details on a receipt: corporate identity number, address, phone, home page and email,
 * held as strings with no length limits or validation here.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Merchant
    {
        public string CorporateIdentityNumber { get; set; }
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string HomePage { get; set; }
        public string Email { get; set; }
    }
}
