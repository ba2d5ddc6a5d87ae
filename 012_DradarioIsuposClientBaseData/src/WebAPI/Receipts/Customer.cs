
/*
 * Customer entry on a receipt: number, company name, full name and a CustomerType.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Customer
    {
        public string CustomerNumber { get; set; }
        public string CompanyName { get; set; }
        public string Fullname { get; set; }
        public CustomerType CustomerType { get; set; }
    }
}
