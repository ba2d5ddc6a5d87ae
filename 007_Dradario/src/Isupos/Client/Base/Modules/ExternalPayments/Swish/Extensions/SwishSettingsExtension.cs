/*
 * Fills a SwishSettings instance in place from the cashier settings and the client-side Swish
 * settings, attaches the two optional callbacks, and returns the same instance so it can be
 * chained right after construction, as Terminal does.
 */
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish.Extensions
{
    public static class SwishSettingsExtension
    {
        public static SwishSettings Configure(this SwishSettings me, System.Action<ISwishTransactionResult> TransactionStarted = null
            , System.Action<ISwishStatusResult> PaymentStatusUpdated = null)
        {
            me.BaseUrl = Cashier.GetSetting<string>("CentralServiceUrl", "https://centralservice.example");
            me.Credentials = new ClientAuthentication()
            {
                AuthenticationType = AuthenticationType.BasicHttp,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", "")
            };
            // QR payment is turned on only when both flags are true; if either is false the non-QR
            // flow is used.
            me.UseQRPayment = Settings.UseQrCode && Settings.CanUseQrCode;
            me.Currency = SwishSettings.SwishCurrency.SEK;
            // Null callbacks are stored as given, so a caller that passes none, like the cancel
            // connector in Terminal, gets settings that report nothing back.
            me.TransactionStarted = TransactionStarted;
            me.PaymentStatusUpdated = PaymentStatusUpdated;
            me.DebugEnabled = Settings.EnableDebugMessage;
            me.DebugMessage = Settings.DebugMessage;
            return me;
        }
    }
}
