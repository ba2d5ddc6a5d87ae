using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using ralveRex.Lib.Std.RestApiClient;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Extensions
{
    public static class RestApiClientExceptionExtension
    {
        /// <summary>
        /// Builds the failed start result from a refused request. The central server's error body
        /// (the inner exception's message) is a PagedResult whose ExtraInformation tells why; when
        /// it holds no readable answer, the exception message is used.
        /// </summary>
        public static ISwishTransactionResult ExtractTransactionResult(this RestApiClientException e, ISwishTransactionRequest request)
        {
            PagedResult<SwishTransactionResult> paged = null;
            try
            {
                paged = JsonConvert.DeserializeObject<PagedResult<SwishTransactionResult>>(e.InnerException?.Message ?? "");
            }
            catch (JsonException) { }

            var result = paged?.list?.FirstOrDefault() ?? new SwishTransactionResult();
            result.CashierTag = result.CashierTag ?? request?.CashierTag;
            result.Success = false;
            result.ExtraInformation = result.ExtraInformation?.Count > 0 ? result.ExtraInformation
                : paged?.ExtraInformation?.Count > 0 ? paged.ExtraInformation
                : new List<string> { e.Message };
            return result;
        }
    }
}
