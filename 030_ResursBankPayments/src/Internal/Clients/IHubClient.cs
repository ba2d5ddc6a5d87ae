/*
 * Internal client contract with one asynchronous call per remote operation: create, fetch, cancel
 * and refund a payment, and list payment methods.
 */
using ResursBankPayments.Internal.Clients.Requests;
using ResursBankPayments.Internal.Clients.Responses;
using System.Threading.Tasks;

namespace ResursBankPayments.Internal.Clients
{
    internal interface IHubClient
    {
        Task<CancelPaymentResponse> CancelPayment(CancelPaymentRequest request);
        Task<RefundPaymentResponse> RefundPayment(RefundPaymentRequest request);
        Task<CreatePaymentResponse> CreatePayment(CreatePaymentRequest request);
        Task<GetPaymentResponse> GetPayment(GetPaymentRequest request);
        Task<GetPaymentMethodsResponse> GetPaymentMethods();
        /// <summary>
        /// Overload that takes a government ID and an amount; the parameterless overload sends
        /// neither.
        /// </summary>
        Task<GetPaymentMethodsResponse> GetPaymentMethods(GetPaymentMethodsForGovernmentIdRequest request);
    }
}
