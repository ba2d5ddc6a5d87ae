/*
 * Maps a PrintRequest message into PrintRequestEventArgs for a receipt. CreateEventArgs locates
 * the PrintOutput and ReceiptData child elements once. It then copies their attributes and text
 * into the flat fields and into the nested status, merchant, transaction, authorisation, card and
 * EMV objects of the result. Every lookup may be null, and the Helper readers and private enum
 * readers turn a missing element or attribute into a default, so a message without optional parts
 * still maps.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
	using System.Xml;
	using DataModel;

    public class PrintRequestMapper
    {        
        public PrintRequestEventArgs CreateEventArgs(XmlDocument data)
        {
            var node = data.SelectSingleNode("SaleToPOIRequest/PrintRequest");
            if (node == null)
            {
                throw new RequestUnparsable("Not a PrintRequest message");
            }
            // The nested objects written below (TransactionStatus, Merchant, Transaction,
            // Authorisation, Card, EMV) are not created here. A new PrintRequestEventArgs must
            // already hold them, or assigning their members throws NullReferenceException.
            var result = new PrintRequestEventArgs();

            // screeOutputNode is the PrintOutput element itself and supplies DocumentQualifier and
            // the signature flag; OutputContent supplies OutputFormat.
            var screeOutputNode = node.SelectSingleNode("PrintOutput");
            var printOutputNode = node.SelectSingleNode("PrintOutput/OutputContent");
            // Only the first OutputText is read; any further OutputText elements are ignored.
            var outputTextNode = node.SelectSingleNode("PrintOutput/OutputContent/OutputText");
            var transactionNode = node.SelectSingleNode("ReceiptData/Transaction");
            var messageNode = node.SelectSingleNode("ReceiptData/Message");
            var merchantDataNode = node.SelectSingleNode("ReceiptData/MerchantData");
            var bankAgentNameNode = node.SelectSingleNode("ReceiptData/BankAgentName");
            var acquirerReferenceNode = node.SelectSingleNode("ReceiptData/AcquirerReference");
            var terminalIdNode = node.SelectSingleNode("ReceiptData/TerminalId");
            var operatorIdNode = node.SelectSingleNode("ReceiptData/OperatorId");
            var transactionDataNode = node.SelectSingleNode("ReceiptData/TransactionData");
            var authorisationDataNode = node.SelectSingleNode("ReceiptData/AuthorisationData");
            var cardDataNode = node.SelectSingleNode("ReceiptData/CardData");
            var emvDataNode = node.SelectSingleNode("ReceiptData/EmvData");

            //PrintOutputData
            result.DocumentQualifier = Helper.GetStringAttribute(screeOutputNode, "DocumentQualifier");
            result.OutputFormat = Helper.GetStringAttribute(printOutputNode, "OutputFormat");
            result.OutputText = Helper.GetStringValue(outputTextNode);
            result.RequiredSignatureFlag = GetRequiredSignatureFlag(screeOutputNode);            

            //ReceiptData
            result.TransactionStatus.Status = GetTransactionStatusEnum(transactionNode);
            // Status and DenialReason both come from the same Transaction element; if that element
            // is missing, the result is Declined with an empty reason.
            result.TransactionStatus.DenialReason = Helper.GetStringAttribute(transactionNode, "DenialReason");
            result.Message = Helper.GetStringValue(messageNode);
            // All merchant fields are attributes of one MerchantData element, and each is empty
            // when absent.
            result.Merchant.Name = Helper.GetStringAttribute(merchantDataNode, "Name");
            result.Merchant.Address = Helper.GetStringAttribute(merchantDataNode, "Address");
            result.Merchant.City = Helper.GetStringAttribute(merchantDataNode, "City");
            result.Merchant.ZipCode = Helper.GetStringAttribute(merchantDataNode, "ZipCode");
            result.Merchant.PhoneNumber = Helper.GetStringAttribute(merchantDataNode, "PhoneNumber");
            result.Merchant.OrganisationNumber = Helper.GetStringAttribute(merchantDataNode, "OrganisationNumber");
            result.Merchant.HelplineNumber = Helper.GetStringAttribute(merchantDataNode, "HelplineNumber");
            // BankAgentName through OperatorId are separate elements read by their text, not by
            // attributes.
            result.BankAgentName = Helper.GetStringValue(bankAgentNameNode);
            result.AcquirerReference = Helper.GetStringValue(acquirerReferenceNode);
            result.TerminalId = Helper.GetStringValue(terminalIdNode);
            result.OperatorId = Helper.GetStringValue(operatorIdNode);

            //Transaction
            result.Transaction.Type = Helper.GetStringAttribute(transactionDataNode, "Type");
            // A missing DateTime, or one that is not XML dateTime text, falls back to the local
            // time at mapping, so an absent date looks like a current one.
            result.Transaction.Date = Helper.GetDateTimeAttribute(transactionDataNode, "DateTime", System.DateTime.Now);
            result.Transaction.CurrencyCode = Helper.GetStringAttribute(transactionDataNode, "CurrencyCode");
            // CurrencyNum is read as an integer attribute; non-numeric text gives 0.
            result.Transaction.CurrencyNum = Helper.GetIntAttribute(transactionDataNode, "CurrencyNum");
            // Amounts use invariant decimal parsing, so '10.50' gives 10.50. An absent or
            // unparsable value gives 0, which cannot be told apart from a real zero.
            result.Transaction.Amount = Helper.GetDecimalAttribute(transactionDataNode, "Amount");
            result.Transaction.CashBack = Helper.GetDecimalAttribute(transactionDataNode, "CashBack");
            result.Transaction.Gratuity = Helper.GetDecimalAttribute(transactionDataNode, "Gratuity");
            result.Transaction.Vat = Helper.GetDecimalAttribute(transactionDataNode, "Vat");
            result.Transaction.Total = Helper.GetDecimalAttribute(transactionDataNode, "Total");
            result.Transaction.ReferenceNumber = Helper.GetStringAttribute(transactionDataNode, "ReferenceNumber");

            //AuthorisationData
            result.Authorisation.PosEntryMode = Helper.GetStringAttribute(authorisationDataNode, "PosEntryMode");
            // Authorisation values are kept as raw attribute text, with no checking.
            result.Authorisation.IdMethod = Helper.GetStringAttribute(authorisationDataNode, "IdMethod");
			result.Authorisation.Channel = Helper.GetStringAttribute(authorisationDataNode, "Channel");
            result.Authorisation.Responder = Helper.GetStringAttribute(authorisationDataNode, "Responder");
            result.Authorisation.ResponseCode = Helper.GetStringAttribute(authorisationDataNode, "ResponseCode");
            result.Authorisation.FinancialInstitution = Helper.GetStringAttribute(authorisationDataNode, "FinancialInstitution");
            result.Authorisation.BatchNumber = Helper.GetStringAttribute(authorisationDataNode, "BatchNumber");
            result.Authorisation.ApprovalCode = Helper.GetStringAttribute(authorisationDataNode, "ApprovalCode");

            //CardData
            result.Card.MaskedPan = Helper.GetStringAttribute(cardDataNode, "MaskedPan");
            result.Card.Name = Helper.GetStringAttribute(cardDataNode, "Name");
            // CreditDebit text is turned into the enum; the other card fields stay text.
            result.Card.CreditDebit = GetCreditDebitEnum(cardDataNode);
            result.Card.PaymentCode = Helper.GetStringAttribute(cardDataNode, "PaymentCode");

            //EMV
            result.EMV.ApplicationId = Helper.GetStringAttribute(emvDataNode, "ApplicationId");
            // EMV values are copied as text, without decoding.
            result.EMV.Tvr = Helper.GetStringAttribute(emvDataNode, "Tvr");
            result.EMV.Tsi = Helper.GetStringAttribute(emvDataNode, "Tsi");

            return result;
        }

        private bool GetRequiredSignatureFlag(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }
            // Any value other than 'false' (ignoring case and spaces) means true, so 'no', '0' or
            // an empty value all give true. A missing attribute gets the 'false' default and gives
            // false.
            var value = Helper.GetStringAttribute(node, "RequiredSignatureFlag", "false");
            if (value.ToLower().Trim() == "false")
            {
                return false;
            }
            return true;
        }

        private TransactionStatusEnum GetTransactionStatusEnum(XmlNode node)
        {
            // The 'authorised' spelling maps to Authorized. An unrecognised, empty or missing
            // Status, including a missing Transaction element, is treated as Declined.
            switch (Helper.GetStringAttribute(node, "Status", "").ToLower().Trim())
            {
                case "authorised":
                    return TransactionStatusEnum.Authorized;
                case "declined":
                    return TransactionStatusEnum.Declined;
                case "cancelled":
                    return TransactionStatusEnum.Cancelled;
                default:
                    return TransactionStatusEnum.Declined;
            }
        }
        
        private CreditDebitEnum GetCreditDebitEnum(XmlNode node)
        {
            // Text other than credit or debit, or a missing attribute, gives Other.
            switch (Helper.GetStringAttribute(node, "CreditDebit", "").ToLower().Trim())
            {
                case "credit":
                    return CreditDebitEnum.Credit;
                case "debit":
                    return CreditDebitEnum.Debit;
                case "other":
                    return CreditDebitEnum.Other;
                default:
                    return CreditDebitEnum.Other;
            }
        }
    }
}
