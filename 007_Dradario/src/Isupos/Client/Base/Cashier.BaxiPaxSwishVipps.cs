/*
 * Runs the card and mobile payment steps of a cashier sale against external terminals, and also
 * updates the customer display and draws cryptographic random numbers. Each Pay method first
 * checks that its integration is enabled and has an amount to take, then sends the transaction. On
 * failure it zeroes that tender, calls StillToPay and returns false. True means either success or
 * nothing to do. The card methods split the card amount into a charge and cashback, while the
 * Swish and Vipps methods choose between refunding a stored earlier payment and taking a new sale.
 */
using FenviFen;
using FenviFen.Cashier;
using log4net;
using ReactiveUI;
using System;
using System.Data;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dradario.Isupos.Client.Base
{
    public partial class Cashier
    {
        /// <summary>
        /// Reports success without touching the terminal when the BaxiActive setting is off or no
        /// card amount is entered. The method has no await, so the terminal call blocks the caller
        /// and the returned task is already complete.
        /// </summary>
        private static async Task<bool> PayWithBaxiIntegrationAsync( Data.Receipt.ReceiptEntry e )
        {
            if ( GetSetting( "BaxiActive", false ) && e.PaymentCreditCardAmount != 0 )
            {
                decimal amount = 0;
                decimal cashback = 0;
                // Cashback is offered only when the card is the sole tender, and then the exchange
                // is moved out of the charge: card 500 with exchange 100 sends amount 400 and
                // cashback 100. With any other tender mixed in, the full card amount is charged
                // and no cashback is given.
                if ( e.PaymentCashAmount == 0 && e.PaymentCheckAmount == 0 && e.PaymentCoupon == 0 && e.PaymentExternalGiftCard == 0 && e.PaymentIntermalGiftCard == 0 && e.PaymentCashRefundSlip == 0 )
                {
                    amount = e.PaymentCreditCardAmount - e.Exchange;
                    cashback = e.Exchange;
                }
                else
                {
                    amount = e.PaymentCreditCardAmount;
                    cashback = 0;
                }

                log.InfoFormat( "Invoking BAXI Transaction. Amount: {0}, Cashback: {1}", amount, cashback );
                var result = BaxiTerminal.Transaction( amount, cashback );
                log.InfoFormat( "BAXI Transaction invokation return with a: " + result.ToString() );

                // On a declined or cancelled transaction the card tender is cleared so the
                // remaining balance reappears; StillToPay receives whether any article on the
                // receipt is a return.
                if ( !result )
                {
                    e.PaymentCreditCardAmount = 0;
                    StillToPay( e.Articles.Any( i => i.ReturnedArticle ) );
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same flow as the BAXI method, but gated by the PAX module setting instead of a cashier
        /// setting, and a fresh Terminal instance is created for each transaction.
        /// </summary>
        private static async Task<bool> PayWithPaxAsync( Data.Receipt.ReceiptEntry e )
        {
            if ( !Modules.CardPayments.PAX.Settings.Enabled )
            {
                return true;
            }

            if ( e.PaymentCreditCardAmount == 0 )
            {
                return true;
            }

            decimal amount = 0;
            decimal cashback = 0;
            if ( e.PaymentCashAmount == 0 && e.PaymentCheckAmount == 0 && e.PaymentCoupon == 0 && e.PaymentExternalGiftCard == 0 && e.PaymentIntermalGiftCard == 0 && e.PaymentCashRefundSlip == 0 )
            {
                amount = e.PaymentCreditCardAmount - e.Exchange;
                cashback = e.Exchange;
            }
            else
            {
                amount = e.PaymentCreditCardAmount;
                cashback = 0;
            }

            var terminal = new Modules.CardPayments.PAX.Terminal();
            // Amount and cashback are split as in the BAXI method; the middle argument is always
            // passed as zero.
            var result = terminal.Transaction( amount, 0, cashback );

            if ( !result )
            {
                e.PaymentCreditCardAmount = 0;

                StillToPay( e.Articles.Any( i => i.ReturnedArticle ) );
                return false;
            }

            return true;
        }

        /// <summary>
        /// swishNo is the customer's number for a sale, and an empty string or swishUseQr switches
        /// to the QR flow. Only the first payment of the mapped Swish type with a nonzero amount is
        /// handled, and nothing happens unless Swish is both enabled and mapped.
        /// </summary>
        private static async Task<bool> PayWithSwishAsync( Data.Receipt.ReceiptEntry e, bool swishUseQr, string swishNo )
        {
            if ( SwishPayment.IsEnabled )
            {
                if ( Modules.ExternalPayments.Swish.Settings.MappedTo != null )
                {
                    var payment = e.Payments.FirstOrDefault( x => x.PaymentType == Modules.ExternalPayments.Swish.Settings.MappedTo.Value && x.Amount != 0 );

                    if ( payment != null )
                    {
                        // The receipt is treated as a refund when its first article is a return
                        // and an earlier Swish payment is stored to refund against; the payer
                        // alias and cashier tag come from that stored payment.
                        if ( e.Articles != null && e.Articles.Count > 0 && e.Articles[ 0 ].ReturnedArticle && e.RepurchaseSwishPayment != null )
                        {
                            // The expected working state is static on the Terminal type and is set
                            // before the terminal is created and the refund runs.
                            Modules.ExternalPayments.Swish.Terminal.ExpectedWorkingState = Modules.ExternalPayments.Swish.Terminal.WorkingStateEnum.OngoingRefund;
                            var swishTerminal = new Modules.ExternalPayments.Swish.Terminal();

                            // A refund counts only if the transaction was not cancelled and the
                            // result reports Approved. A missing result fails the check, because
                            // the null-conditional comparison is then false.
                            if ( swishTerminal.Transaction( payment, e.RepurchaseSwishPayment.SwishPayerAlias, e.RepurchaseSwishPayment.CashierTag, true ) == Modules.ExternalPayments.Swish.CancelationReason.None && swishTerminal.PaymentResult?.ResultStatus == ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models.ResultStatus.Approved )
                            {

                            }
                            else
                            {
                                payment.Amount = 0;
                                StillToPay( e.Articles.Any( i => i.ReturnedArticle ) );
                                return false;
                            }

                        }
                        // A sale is taken through Swish's dialog: to the customer's cellphone, or by the
                        // QR code when there is none. Only a paid one is kept on the payment.
                        else if ( payment.Amount > 0 && payment.SwishPayment == null )
                        {
                            // The return value is ignored, and success is judged by whether the
                            // call filled payment.SwishPayment. Because the branch requires
                            // SwishPayment to be null, a payment already completed is not charged
                            // again if this runs a second time.
                            new Modules.ExternalPayments.Swish.Terminal().Transaction( payment, swishNo, null, swishUseQr || swishNo == "" );
                            if ( payment.SwishPayment == null )
                            {
                                payment.Amount = 0;
                                StillToPay( false );
                                return false;
                            }
                        }
                    }
                }
            }

            // A negative amount with no stored earlier Swish payment falls through both branches
            // and also reaches this success return.
            return true;
        }

        /// <summary>
        /// Unlike the Swish and card methods, this one awaits its terminal calls, and each terminal
        /// is disposed by its using block once the transaction returns.
        /// </summary>
        private static async Task<bool> PayWithVippsAsync( Data.Receipt.ReceiptEntry e )
        {
            if ( VippsPayment.IsEnabled )
            {
                if ( Modules.ExternalPayments.Vipps.Settings.MappedTo != null )
                {
                    var payment = e.Payments.FirstOrDefault( x => x.PaymentType == Modules.ExternalPayments.Vipps.Settings.MappedTo.Value && x.Amount != 0 );

                    if ( payment != null )
                    {
                        bool isReturn = e.Articles.Any( i => i.ReturnedArticle );
                        // A refund goes against the stored earlier Vipps payment, reusing its
                        // message, cashier tag and payment reference; any nonzero cancellation
                        // reason fails it.
                        if ( e.Articles != null && e.Articles.Count > 0 && e.Articles[ 0 ].ReturnedArticle && e.RepurchaseVippsPayment != null )
                        {
                            using ( var vippsTerminal = new Modules.ExternalPayments.Vipps.Terminal() )
                            {
                                if ( ( await vippsTerminal.Transaction( payment.Amount, e.RepurchaseVippsPayment.Message, e.RepurchaseVippsPayment.CashierTag, e.RepurchaseVippsPayment.PaymentReference, true, null ) ).CancellationReason != 0 )
                                {
                                    payment.Amount = 0;
                                    StillToPay( isReturn );
                                    return false;
                                }
                            }
                        }
                        // A sale is taken through Vipps' dialog (the QR code or the customer's number, as
                        // the settings prefer) and kept on the payment.
                        else if ( payment.Amount > 0 && payment.VippsPayment == null )
                        {
                            // A new GUID serves as both the cashier tag and the payment reference,
                            // so each sale attempt is sent with a unique reference.
                            string tag = Guid.NewGuid().ToString();
                            using ( var vippsTerminal = new Modules.ExternalPayments.Vipps.Terminal() )
                                payment.VippsPayment = ( await vippsTerminal.Transaction( payment.Amount, Dradario.Bribera.Translation.Manager.Tr( "Kvitto" ), tag, tag, Modules.ExternalPayments.Vipps.Settings.PreferedIdMethod == Modules.ExternalPayments.PreferedIdMethodType.QrCode, null ) ).Payment;
                            if ( payment.VippsPayment == null )
                            {
                                payment.Amount = 0;
                                StillToPay( isReturn );
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the amount and label of one tender and shows them on the customer display together
        /// with the receipt's net total. Check and the four own tenders take their labels from
        /// settings, falling back to the enum name; Cash and any unlisted tender show an empty
        /// label and amount zero.
        /// </summary>
        private static void ShowLCDMessage( Data.Receipt.ReceiptPaymentEnum payment, Data.Receipt.ReceiptEntry receipt )
        {
            string message = "";
            decimal amount = 0;
            switch ( payment )
            {
                case Data.Receipt.ReceiptPaymentEnum.Cash:// cash
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Check://check
                    amount = receipt.PaymentCheckAmount;
                    message = GetSetting<string>( "AccountPaymentCheckAlias", payment.ToString() );
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Own0: // own0
                    amount = receipt.PaymentOwn0;
                    message = GetSetting<string>( "AccountPaymentOwn0_Label", payment.ToString() );
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Own1://own1
                    amount = receipt.PaymentOwn1;
                    message = GetSetting<string>( "AccountPaymentOwn1_Label", payment.ToString() );
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Own2://own2
                    amount = receipt.PaymentOwn2;
                    message = GetSetting<string>( "AccountPaymentOwn2_Label", payment.ToString() );
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Own3://own3
                    amount = receipt.PaymentOwn3;
                    message = GetSetting<string>( "AccountPaymentOwn3_Label", payment.ToString() );
                    break;
                case Data.Receipt.ReceiptPaymentEnum.Klarna://Klarna
                    amount = receipt.PaymentKlarna;
                    message = "Klarna";
                    break;
                default:
                    break;
            }

            LCD.ShowPayment( message, amount, receipt.TotalNetPrice );
            log.DebugFormat( "Payment: {0} {1}", message, amount );
        }

        /// <summary>
        /// Returns a uniformly distributed integer in [fromInclusive, toExclusive) from the
        /// cryptographic generator, and throws ArgumentException when the range is empty or
        /// reversed.
        /// </summary>
        public static int GenerateRandomPublicIdSuffix( int fromInclusive, int toExclusive )
        {
            using ( var crypto = RandomNumberGenerator.Create() )
            {
                if ( fromInclusive >= toExclusive )
                    throw new ArgumentException( "To value is lesser than From value" );

                // range is the largest offset from fromInclusive. Zero means there is only one
                // possible value, so no random bytes are drawn.
                uint range = (uint)( toExclusive - fromInclusive - 1 );
                if ( range == 0 )
                    return fromInclusive;

                // The shifts copy the highest set bit into every lower bit, giving the smallest
                // all-ones mask that covers range: range 8999 (from 1000 to 10000) gives 16383,
                // and range 5 gives 7.
                var mask = range;
                mask |= mask >> 1;
                mask |= mask >> 2;
                mask |= mask >> 4;
                mask |= mask >> 8;
                mask |= mask >> 16;

                uint result;
                var buffer = new byte[ 4 ];

                // Masked values above range are rejected and redrawn rather than reduced with
                // modulo, which keeps every offset equally likely. With mask 16383 and range 8999,
                // about 55 percent of draws are accepted.
                do
                {
                    crypto.GetBytes( buffer );
                    result = mask & BitConverter.ToUInt32( buffer, 0 );
                }
                while ( result > range );

                return (int)result + fromInclusive;
            }
        }
    }
}
