namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    /// <summary>
    /// The customer of a booking or ticket order as the web API sends it.
    /// </summary>
    public class Customer
    {
        public string CustomerNumber { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// A billing or shipping address of a booking or ticket order. No caller reads its fields yet.
    /// </summary>
    public class Address
    {
    }
}
