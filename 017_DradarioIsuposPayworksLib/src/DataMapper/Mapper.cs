/*
 * Translates Payworks PayClient objects into this library's own event-argument types and builds
 * printable receipt text. Environments, errors and status updates map directly onto small event
 * objects. TransactionToEventArgs does the main work: it renders both receipts through
 * GetReceiptToString and reads single fields from the customer receipt's line items by key. Text
 * is collected in StringBuilders through the AddString helpers, which drop blank results, so a
 * field missing from a receipt leaves no line. All members are static and share no state, so calls
 * can come in any order.
 */
using Dradario.Isupos.PayworksLib.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PayClientEng = Payworks.PayClient.Environment;
using PWErrors = Payworks.PayClient.Errors;
using PWReceipts = Payworks.PayClient.Receipts;
using PWTransactions = Payworks.PayClient.Transactions;


namespace Dradario.Isupos.PayworksLib.DataMapper
{
    public class Mapper
    {
        /// <summary>
        /// Test gives Sandbox and Live gives Production; any other value, such as an integer cast
        /// to the enum, falls to Sandbox.
        /// </summary>
        public static PayClientEng PayClientEvironment(PayworksEnvironment env) 
        {
            switch(env)
            {
                case PayworksEnvironment.Test:
                    return PayClientEng.Sandbox;
                     
                case PayworksEnvironment.Live:
                    return PayClientEng.Production;
                
                default:
                    return PayClientEng.Sandbox;
            }
        }

        /// <summary>
        /// Only the error's Message is kept; Type and DeveloperMessage are used only by
        /// TransactionErrorToEventArgs.
        /// </summary>
        public static ErrorEventArgs PayClientErrorToErrorEventArgs(PWErrors.Error error)
        {
            return new ErrorEventArgs()
            {
                Message = error.Message
            };
        }

        /// <summary>
        /// AddRange is called directly on Lines, which the DisplayEventArgs constructor creates; a
        /// null information array makes AddRange throw. The state is passed on as its enum name.
        /// </summary>
        public static DisplayEventArgs TransactionStatusUpdatedToEventArgs(string[] information, PWTransactions.TransactionState state)
        {
            DisplayEventArgs newEventArg = new DisplayEventArgs();

            newEventArg.Lines.AddRange(information);
            newEventArg.TransactionState = state.ToString();

            return newEventArg;
        }
        public static ErrorDisplayEventArgs TransactionErrorToEventArgs(PWErrors.Error error)
        {
            ErrorDisplayEventArgs newEventArg = new ErrorDisplayEventArgs();

            // A fixed Swedish heading comes first and the plain message second, so the display
            // gets two lines.
            newEventArg.Lines.Add("Ett fel har uppstått:");
            newEventArg.Lines.Add(error.Message);
            // The first line is "Message: Type", then a line break, then DeveloperMessage.
            newEventArg.ErrorDetails = string.Format("{0}: {1}{2}{3}", error.Message, error.Type, Environment.NewLine, error.DeveloperMessage);

            return newEventArg;
        }

        public static TransactionEndedEventArgs TransactionToEventArgs(PWTransactions.Transaction transaction)
        {
            TransactionEndedEventArgs newEventArg = new TransactionEndedEventArgs();

            // A null transaction gives an args object with every field at its default (null
            // strings, zero amounts, false flags) instead of an exception.
            if (transaction == null)
            {
                return newEventArg;
            }

            // Build customer receipt
            newEventArg.CustomerReceiptString = GetReceiptToString(transaction.CustomerReceipt);

            // Build merchant receipt
            newEventArg.MerchantReceiptString = GetReceiptToString(transaction.MerchantReceipt, transaction.MerchantReceipt.SignatureLineRequired);

            // Only the merchant receipt gets a signature block, and only when Payworks marks it as
            // needed; the customer receipt uses the default false.
            newEventArg.SignatureRequiredOnMerchantReceipt = transaction.MerchantReceipt.SignatureLineRequired;
            newEventArg.SignatureRequiredOnCustomerReceipt = transaction.CustomerReceipt.SignatureLineRequired;


            // Every field lookup below reads the customer receipt; a key absent from it yields an
            // empty string, not null.
            var customerLines = transaction.CustomerReceipt.Data.Values.ToList();
            newEventArg.AID = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.ApplicationIdentifier);
            newEventArg.TotalAmount = transaction.Amount;
            newEventArg.ExtraAmount = transaction.Details.IncludedTipAmount;
            // With a total of 110.00 and an included tip of 10.00, Amount becomes 100.00,
            // ExtraAmount 10.00 and TotalAmount 110.00.
            newEventArg.Amount = transaction.Amount - newEventArg.ExtraAmount;
            newEventArg.AuthInfo = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.CardApplicationAuthCode);
            newEventArg.CardNumber = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.MaskedCardNumber);
            newEventArg.CurrencyCode = transaction.Currency.ToString();
            newEventArg.MerchantId = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.MerchantId);
            newEventArg.Product = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.PanBrand);
            newEventArg.ReferenceNo = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.TransactionReferenceNumber);
            newEventArg.TerminalId = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.MerchantTerminalId);
            newEventArg.TransactionType = GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.TransactionType);
            newEventArg.TransactionId = transaction.Identifier;
            // The receipt identifier is cut into 16-character pieces; a trailing part shorter than
            // 16 characters is kept, so a 40-character id gives three pieces.
            newEventArg.PWID = Split(transaction.CustomerReceipt.Identifier.Value, 16).ToArray();
            // The entry-mode label and value are joined by a space, so a receipt without that line
            // gives a single space.
            newEventArg.Source = $"{GetLineLabel(customerLines, PWReceipts.ReceiptLineItemKey.EntryMode)} {GetLineValue(customerLines, PWReceipts.ReceiptLineItemKey.EntryMode)}";
            newEventArg.Subject = transaction.Subject;
          
            return newEventArg;
        }

        /// <summary>
        /// The receipt is laid out in this order: merchant block, payment block, blank line,
        /// clearing details as "label: value", the identifier in 16-character pieces, blank line,
        /// optional signature block, status text.
        /// </summary>
        private static string GetReceiptToString(PWReceipts.Receipt receipt, bool signature = false)
        {
            var sb = new StringBuilder();

            AddString(sb, MerchantToString(receipt.MerchantDetails));
            AddString(sb, PaymentDetailsToString(receipt.Data.Values.ToList()));
            
            sb.AppendLine();

            foreach (var item in receipt.ClearingDetails)
            {
                AddString(sb, "{0}: {1}", item.Label, item.Value);
            }

            // Only the first identifier piece carries the label; later pieces get spaces of equal
            // length so they line up. For example, label "ID" gives "ID: " and then four spaces.
            var currentLinePrefix = $"{receipt.Identifier.Label}: ";
            foreach (var id in Split(receipt.Identifier.Value, 16))
            {
                AddString(sb, "{0}{1}", currentLinePrefix, id);
                // After the first piece the prefix is all spaces, so this test fails and the
                // prefix stays blank.
                if (!string.IsNullOrWhiteSpace(currentLinePrefix))
                {
                    currentLinePrefix = new string(' ', currentLinePrefix.Length);
                }
            }
            sb.AppendLine();

            if (signature)
            {
                sb.Append(AddSignatureLine());
            }


            // A string binds to the single-object AddString overload, not the object[] one, so the
            // status is formatted through "{0}" and skipped when blank.
            AddString(sb, "{0}", receipt.StatusText.Value);


            return sb.ToString();
        }

        /// <summary>
        /// Builds the address block one field per line, with city and postal code sharing a line.
        /// If both are missing, the formatted " " is whitespace and is dropped.
        /// </summary>
        private static string MerchantToString(List<PWReceipts.ReceiptLineItem> items)
        {
            var sb = new StringBuilder();

            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.TradingName));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.AddressLine1));
            AddString(sb, "{0} {1}", GetLineValue(items, PWReceipts.ReceiptLineItemKey.AddressCity), GetLineValue(items, PWReceipts.ReceiptLineItemKey.AddressPostalCode));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.AddressProvince));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.AddressCountry));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.TaxNumber));

            return sb.ToString();
        }

        /// <summary>
        /// Date with type, merchant and terminal ids, and currency with amount come first. After an
        /// unconditional blank line come brand, masked number, labelled AID and entry mode,
        /// verification method and card holder.
        /// </summary>
        private static string PaymentDetailsToString(List<PWReceipts.ReceiptLineItem> items)
        {
            StringBuilder sb = new StringBuilder();
            
            AddString(sb, "{0} {1}", GetLineValue(items, PWReceipts.ReceiptLineItemKey.TransactionDateStamp), GetLineValue(items, PWReceipts.ReceiptLineItemKey.TransactionType));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.MerchantId));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.MerchantTerminalId));
            AddString(sb, "{0} {1}", GetLineValue(items, PWReceipts.ReceiptLineItemKey.Currency), GetLineValue(items, PWReceipts.ReceiptLineItemKey.Amount));

            sb.AppendLine();

            AddString(sb, "{0}", GetLineValue(items, PWReceipts.ReceiptLineItemKey.PanBrand));
            AddString(sb, "{0}", GetLineValue(items, PWReceipts.ReceiptLineItemKey.MaskedCardNumber));

            AddString(sb, "{0} {1}", GetLineLabel(items, PWReceipts.ReceiptLineItemKey.ApplicationIdentifier), GetLineValue(items, PWReceipts.ReceiptLineItemKey.ApplicationIdentifier));
            AddString(sb, "{0} {1}", GetLineLabel(items, PWReceipts.ReceiptLineItemKey.EntryMode), GetLineValue(items, PWReceipts.ReceiptLineItemKey.EntryMode));

            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.CardHolderVerificationMethod));
            AddString(sb, GetLineValue(items, PWReceipts.ReceiptLineItemKey.CardHolder));

            return sb.ToString();
        }

        /// <summary>
        /// Four blank lines, "Signature", four more blank lines, then an underscore line to sign
        /// on, leaving room for a handwritten signature.
        /// </summary>
        private static string AddSignatureLine()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("Signature");
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("____________________________");
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// The first item with a matching key wins, so later duplicates are ignored. A missing key
        /// returns an empty string, which the AddString helpers then skip.
        /// </summary>
        private static string GetLineValue(List<PWReceipts.ReceiptLineItem> items, PWReceipts.ReceiptLineItemKey key)
        {
            string value = "";
            PWReceipts.ReceiptLineItem item;

            item = items.FirstOrDefault(i => i.Key == key);
            if (item != null)
            {
                value = item.Value;
            }

            return value;
        }

        /// <summary>
        /// Same lookup as GetLineValue, but it returns the Label.
        /// </summary>
        private static string GetLineLabel(List<PWReceipts.ReceiptLineItem> items, PWReceipts.ReceiptLineItemKey key)
        {
            string value = "";
            PWReceipts.ReceiptLineItem item;

            item = items.FirstOrDefault(i => i.Key == key);
            if (item != null)
            {
                value = item.Label;
            }

            return value;
        }

        /// <summary>
        /// Formats only a non-null argument, and appends the result only if it is not empty or
        /// whitespace.
        /// </summary>
        private static void AddString(StringBuilder sb, string format, object args)
        {
            if (args != null)
            {
                string value = string.Format(format, args);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    sb.AppendLine(value);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(format))
                {
                    sb.AppendLine(format);
                }
            }
        }

        /// <summary>
        /// Both values must be non-null to be formatted; two empty lookups in "{0} {1}" give " ",
        /// which is dropped.
        /// </summary>
        private static void AddString(StringBuilder sb, string format, object arg1, object arg2)
        {
            if (arg1 != null && arg2 != null)
            {
                string value = string.Format(format, arg1, arg2);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    sb.AppendLine(value);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(format))
                {
                    sb.AppendLine(format);
                }
            }
        }

        private static void AddString(StringBuilder sb, string format, object[] args)
        {
            if (args != null)
            {
                string value = string.Format(format, args);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    sb.AppendLine(value);
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(format))
                {
                    sb.AppendLine(format);
                }
            }
        }

        /// <summary>
        /// Appends the text as it is, without formatting, so braces inside a value are kept; empty
        /// or whitespace-only text is skipped.
        /// </summary>
        private static void AddString(StringBuilder sb, string format)
        {
            if (!string.IsNullOrWhiteSpace(format))
            {
                sb.AppendLine(format);
            }
        }

        /// <summary>
        /// Yields chunks of chunkSize; the last chunk may be shorter, and a null
        /// string throws.
        /// </summary>
        private static IEnumerable<string> Split(string str, int chunkSize)
        {
            // The piece count is the ceiling of Length / chunkSize. For example, 32 characters
            // give (32+15)/16 = 2 pieces, and an empty string gives none, so no identifier line is
            // written.
            return Enumerable.Range(0, (str.Length + chunkSize - 1) / chunkSize)
                .Select(i => str.Substring(i * chunkSize, Math.Min(chunkSize, str.Length - i * chunkSize)));
        }
    }
}
