/*
 * Payment-method list result: success follows the Success flag, with an error code and items
 * holding an ID, a name and account amounts; CreditLimit and AvailableAmount stay strings rather
 * than numbers.
 */
using System.Collections.Generic;

namespace ResursBankPayments.Internal.Clients.Responses
{
    internal class GetPaymentMethodsResponse : Response
    {
        public List<GetPaymentMethodsResponseItem> Items { get; set; }
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        internal override bool IsSuccess => Success;
    }

    public class GetPaymentMethodsResponseItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Account Account { get; set; }
    }

    public class Account
    {
        public string AvailableAmount { get; set; }
        public string CreditLimit { get; set; }
    }
}
