/*
 * Immutable shipping choice on a payment's details: the address, the cost as a decimal, and the
 * method's name and id. It is one field of PaymentDetailsResponse and is null in that type's error
 * responses.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class VippsShippingDetails
    {
        public VippsShippingDetails(VippsShippingAddress address, decimal shippingCost, string shippingMethod, string shippingMethodId)
        {
            Address = address;
            ShippingCost = shippingCost;
            ShippingMethod = shippingMethod;
            ShippingMethodId = shippingMethodId;
        }

        public VippsShippingAddress Address { get;  }
        public decimal ShippingCost { get; }
        public string ShippingMethod { get; }
        public string ShippingMethodId { get; }
        
        
    }
}
