using Newtonsoft.Json;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    // Reply bodies of the terminal service.

    /// <summary>
    /// Error body of a refused request.
    /// </summary>
    public class MessageResponse
    {
        [JsonProperty("message")] public string Message { get; set; }

        public override string ToString() => Message;
    }

    /// <summary>
    /// Answer to a start request; Status tells why a transaction did not start.
    /// </summary>
    public class StartTransactionResponse
    {
        [JsonProperty("isStarted")] public bool? IsStarted { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
    }

    public class StatusResponse
    {
        [JsonProperty("status")] public StatusType? Status { get; set; }
    }

    /// <summary>
    /// Reply to a confirmation; only its arrival is checked.
    /// </summary>
    public class ConfirmResponse
    {
    }

    /// <summary>
    /// Reply to a cancel; only its arrival is checked.
    /// </summary>
    public class CancelResponse
    {
    }

    /// <summary>
    /// The terminal (pinpad) the service talks to.
    /// </summary>
    public class TerminalResponse
    {
        [JsonProperty("terminalId")] public string TerminalId { get; set; }
    }

    public class InfoResponse
    {
        [JsonProperty("terminalId")] public string TerminalId { get; set; }
    }

    /// <summary>
    /// Batch totals of an end-of-day closing; amounts in minor units.
    /// </summary>
    public class BatchTotals
    {
        [JsonProperty("debitsCount")] public int DebitsCount { get; set; }
        [JsonProperty("debitsAmount")] public long DebitsAmount { get; set; }
        [JsonProperty("creditsCount")] public int CreditsCount { get; set; }
        [JsonProperty("creditsAmount")] public long CreditsAmount { get; set; }
        [JsonProperty("adjsCount")] public int AdjsCount { get; set; }
        [JsonProperty("adjsAmount")] public long AdjsAmount { get; set; }
    }

    /// <summary>
    /// EMV data of the card read; kept with the result, no field of it is read by the program.
    /// </summary>
    public class EmvResponseData
    {
    }
}
