/*
 * Converts `Response` objects from the `Belrirex.Connect2T` library into the event-argument types
 * that this library raises. `TransactionToEventArgs` copies a finished transaction field by field,
 * and each step has its own try/catch, so a failing field is logged and the remaining fields are
 * still filled in. `TransactionStatusUpdatedToEventArgs` builds the display lines and dialog data
 * from an in-progress response. `SettleToEventArgs` turns the flat card-totals list into labelled
 * text lines and copies the batch header fields.
 */
using Dradario.Isupos.Belrirex.Lib.DataModel;
using Belrirex.Connect2T;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dradario.Isupos.Belrirex.Lib.DataMapper {
	public class Mapper {

	private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// The order of the steps matters in two places: the offline check can overwrite `ReferenceNo`
	/// after it is first set, and the entry-mode mapping reads the `AID` filled from the EMV data
	/// just before it.
	/// </summary>
	public static TransactionEndedEventArgs TransactionToEventArgs(Response param) {

	TransactionEndedEventArgs eventargs = new TransactionEndedEventArgs();
	// These three properties are set to empty strings and are not assigned again anywhere in this
	// method.
	eventargs.Bank = "";
	eventargs.Source = "";
	eventargs.Subject = "";

	if (param == null) {
		log.Fatal("Response data is NULL!");
	}

	try {
	if (param.BaseAmount != null) {
		// Amounts arrive in minor units and are divided by 100, so 12345 becomes 123.45. A null
		// amount leaves the property at its default.
		eventargs.BaseAmount = (decimal) param.BaseAmount / 100;
	}
	}
	catch {
		log.Error("TransactionToEvent Error #01.1");
	}
	try {
	if (param.ExtraAmount != null) {
		eventargs.ExtraAmount = (decimal) param.ExtraAmount / 100;
	}
	}
	catch {
		log.Error("TransactionToEvent Error #01.2");
	}
	try {
	if (param.TotalAmount != null) {
		eventargs.TotalAmount = (decimal) param.TotalAmount / 100;
	}
	}
	catch {
		log.Error("TransactionToEvent Error #01.3");
	}

	if (param.DccAmount != null) {
		try {
			eventargs.HasDcc = true;
			// The DCC amount is scaled by 10 to the power of its exponent and rounded to that many
			// decimals, so 12345 with exponent 2 gives 123.45. A null exponent counts as 1, which
			// gives 1234.5.
			eventargs.DccAmount = Math.Round((decimal) param.DccAmount / (decimal) Math.Pow(10, (double) (param.DccCurrencyExponent ?? 1)), param.DccCurrencyExponent ?? 1);
			eventargs.DccCurrencyExponent = param.DccCurrencyExponent ?? 1;
			eventargs.DccCurrencyCode = param.DccCurrencyCode ?? "";
			eventargs.DccCurrencySymbol = param.DccCurrencySymbol ?? "";

			// Both rates are parsed with the current culture. A failed parse leaves 0 in the out
			// variable without throwing.
			decimal.TryParse(param.DccExchangeRate ?? "0,000", System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out decimal rate);
			decimal.TryParse(param.DccMarginRate ?? "1,000", System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out decimal margin);

			eventargs.DccExchangeRate = rate;
			// The margin is turned into a percentage with two decimals, so 0.0325 becomes 3.25.
			eventargs.DccMarginRate = Math.Round(margin * 100, 2);

			eventargs.DccMerchantDisclaimer = param.DccMerchantDisclaimer ?? "";
			eventargs.DccCardholderDisclaimer = param.DccCardholderDisclaimer ?? "";
		}
		catch (Exception ex) {
			log.Error("TransactionToEvent Error (DCC)", ex);
		}

	}

	try {
	eventargs.CardNumber = (param.MaskedPAN != null ? param.MaskedPAN : "");
	}
	catch {
		log.Error("TransactionToEvent Error #02");
	}
	try {
	eventargs.CurrencyCode = (param.CurrencySymbol != null ? param.CurrencySymbol : "");
	}
	catch {
		log.Error("TransactionToEvent Error #03");
	}
	try {
	eventargs.MerchantId = (param.MerchantId != null ? param.MerchantId : "");
	}
	catch {
		log.Error("TransactionToEvent Error #04");
	}
	try {
	eventargs.Product = (param.ProductName != null ? param.ProductName : "");
	}
	catch {
		log.Error("TransactionToEvent Error #05");
	}
	try {
	// `PWID` receives an array copy of the list, while `EncryptedInformation` further down
	// receives the list object itself.
	eventargs.PWID = (param.EncryptedInformation != null ? param.EncryptedInformation.ToArray() : new string[] { });
	}
	catch {
		log.Error("TransactionToEvent Error #06");
	}
	try {
		eventargs.ReferenceNo = param.TransactionReference;
	}
	catch {
		log.Error("TransactionToEvent Error #07");
	}
	try {
		eventargs.ReversalReference = param.ReversalReference;
	}
	catch {
		log.Error("TransactionToEvent Error #07/2");
	}
	try {
	// A missing verification method means a signature is required. Refunds force this flag to true
	// again further down, whatever the verification method.
	eventargs.SignatureRequiredOnMerchantReceipt = (param.VerificationMethod == null ? true : false);
	}
	catch {
		log.Error("TransactionToEvent Error #08");
	}
	try {
	// A null type leaves `TransactionType` unset. Any type other than refund or reversal maps to
	// "payment".
	if (param.TransactionType != null) {
		if (param.TransactionType == (int) ResponseTransactionType.RTT_Refund) {
			eventargs.TransactionType = "refund";
			eventargs.SignatureRequiredOnMerchantReceipt = true;
		}
		else {
			if (param.TransactionType == (int) ResponseTransactionType.RTT_Reversal) {
				eventargs.TransactionType = "reversal";
			}
			else {
				eventargs.TransactionType = "payment";
			}
		}
	}
	}
	catch {
		log.Error("TransactionToEvent Error #09");
	}
	try {
	eventargs.TerminalId = param.TerminalId;
	}
	catch {
		log.Error("TransactionToEvent Error #10");
	}
	try {
	// These strings format the amounts after the division by 100, using the default `ToString` of
	// the current culture.
	eventargs.BaseAmountString = eventargs.BaseAmount.ToString();
	}
	catch {
		log.Error("TransactionToEvent Error #11.1");
	}
	try {
	eventargs.ExtraAmountString = eventargs.ExtraAmount.ToString();
	}
	catch {
		log.Error("TransactionToEvent Error #11.2");
	}
	try {
	eventargs.TotalAmountString = eventargs.TotalAmount.ToString();
	}
	catch {
		log.Error("TransactionToEvent Error #11.3");
	}
	try {
	eventargs.TransactionId = param.InternalReference;
	}
	catch {
		log.Error("TransactionToEvent Error #12");
	}
	try {
	eventargs.AcquirerId = param.AcquirerId ?? "";
	}
	catch {
		log.Error("TransactionToEvent Error #13");
	}
	try {
	eventargs.TransactionResult = (int) param.TransactionResult;
	}
	catch {
		log.Error("TransactionToEvent Error #14");
	}
	try {
	eventargs.EncryptedInformation = param.EncryptedInformation ?? new List<string>();
	}
	catch {
		log.Error("TransactionToEvent Error #15");
	}
	try {
	// Offline and offline-by-referral authorizations replace the `ReferenceNo` set earlier with
	// the retrieval reference, or with an empty string if it is null.
	if (param.AuthorizationMethod != null && (param.AuthorizationMethod == (int?) AuthorizationMethodsEnum.MAM_Offline || param.AuthorizationMethod == (int?) AuthorizationMethodsEnum.MAM_OfflineByReferral)) {
		eventargs.OfflineTransaction = true;
		eventargs.ReferenceNo = param.RetrievalReference ?? "";
	}
	else {
		eventargs.OfflineTransaction = false;
	}
	}
	catch {
		log.Error("TransactionToEvent Error #16");
	}
	try {
	// Each tag takes the first entry with a matching key. `AID` falls back to an empty string when
	// the tag is absent, while the other tags keep their previous values.
	StringMap stringmap_AID = param.EMVData.FirstOrDefault(e => e.key == "AID");
	StringMap stringmap_TVR = param.EMVData.FirstOrDefault(e => e.key == "TVR");
	StringMap stringmap_TSI = param.EMVData.FirstOrDefault(e => e.key == "TSI");
	StringMap stringmap_PSN = param.EMVData.FirstOrDefault(e => e.key == "PSN");
	StringMap stringmap_ARC = param.EMVData.FirstOrDefault(e => e.key == "ARC");
	StringMap stringmap_ATC = param.EMVData.FirstOrDefault(e => e.key == "ATC");
	if (stringmap_AID != null) {
		eventargs.AID = stringmap_AID.value;
	}
	else {
		eventargs.AID = "";
	}
	if (stringmap_TVR != null) {
		eventargs.TVR = stringmap_TVR.value;
	}
	if (stringmap_TSI != null) {
		eventargs.TSI = stringmap_TSI.value;
	}
	if (stringmap_PSN != null) {
		eventargs.PSN = stringmap_PSN.value;
	}
	if (stringmap_ARC != null) {
		eventargs.ARC = stringmap_ARC.value;
	}
	if (stringmap_ATC != null) {
		eventargs.ATC = stringmap_ATC.value;
	}
	}
	catch {
		log.Error("TransactionToEvent Error #17");
	}
	try {
	// The first three codes are joined with no separator, and the remaining six are separated by
	// spaces. Null fields contribute empty text.
	eventargs.CardAuthInfo = String.Format("{0}{1}{2} {3} {4} {5} {6} {7} {8}", new string[] {
	(param.EntryMode == null ? "" : param.EntryMode.ToString()),
	(param.VerificationMethod == null ? "" : param.VerificationMethod.ToString()),
	(param.AuthorizationMethod == null ? "" : param.AuthorizationMethod.ToString()),
	(param.AuthorizationResponder == null ? "" : param.AuthorizationResponder.ToString()),
	(param.SPDHResponseCode == null ? "" : param.SPDHResponseCode.ToString()),
	(param.FinancialInstitution == null ? "" : param.FinancialInstitution.ToString()),
	(param.BatchReference == null ? "" : param.BatchReference.ToString()),
	(param.ApprovalCode == null ? "" : param.ApprovalCode.ToString()),
	(param.TransactionResult == null ? "" : param.TransactionResult.ToString())});
	}
	catch {
		log.Error("TransactionToEvent Error #18");
	}
	try {
	if (param.EntryMode != null) {
		char mode = (char) param.EntryMode;
		// Trimming turns a whitespace code into an empty string, which matches no case. Codes that
		// match no case leave `EntryMode` unchanged.
		switch (mode.ToString().Trim()) {
			case "C":
				eventargs.EntryMode = "";
				break;
			case "D":
				eventargs.EntryMode = "";
				break;
			case "T":
				eventargs.EntryMode = "";
				break;
			case "K":
			case "L":
				// The contactless label depends on the `AID` prefix, so it relies on the EMV step
				// having run first.
				if (eventargs.AID.StartsWith("A000000003")) {
					eventargs.EntryMode = "VISA CONTACTLESS";
				}
				else {
					eventargs.EntryMode = "CONTACTLESS";
				}
				break;
			case "S":
				eventargs.EntryMode = "";
				break;
			case "M":
				eventargs.EntryMode = "";
				break;
		}
	}
	}
	catch {
		log.Error("TransactionToEvent Error #19");
	}
	try {
	if (param.AccountType != null) {
		char account = (char) param.AccountType;
		// Codes other than C and D leave `AccountType` unchanged.
		switch (account.ToString().Trim()) {
			case "C":
				eventargs.AccountType = "BELASTAT KORTKREDIT";
				break;
			case "D":
				eventargs.AccountType = "BELASTAT BANKKONTO";
				break;
		}
	}
	}
	catch {
		log.Error("TransactionToEvent Error #20");
	}
	try {
	if (param.VerificationMethod != null) {
		char account = (char) param.VerificationMethod;
		// The space code " " matches its own case and sets PrintSignReceipt. Unlisted codes fall
		// to default.
		switch (account.ToString()) {
			// This switch only ever sets `PrintSignReceipt` to true, for "@", "B", "b" and space;
			// it never clears the flag.
			case "@":
				eventargs.VerificationMethodString = "SIGNATUR";
				eventargs.PrintSignReceipt = true;
				break;
			case "A":
				eventargs.VerificationMethodString = "PERSONLIG KOD";
				break;
			case "a":
				eventargs.VerificationMethodString = "PERSONLIG KOD";
				break;
			case "B":
				eventargs.VerificationMethodString = "PERSONLIG KOD / SIGNATUR";
				eventargs.PrintSignReceipt = true;
				break;
			case "b":
				eventargs.VerificationMethodString = "PERSONLIG KOD / SIGNATUR";
				eventargs.PrintSignReceipt = true;
				break;
			case "F":
				eventargs.VerificationMethodString = "MOBILE PAY";
				break;
			case "/":
				eventargs.VerificationMethodString = "";
				break;
			case "-":
				eventargs.VerificationMethodString = "";
				break;
			case " ":
				eventargs.VerificationMethodString = "";
				eventargs.PrintSignReceipt = true;
				break;
			case "I":
				eventargs.VerificationMethodString = "BANK ID";
				break;
			default:
				eventargs.VerificationMethodString = "";
				break;
		}
	}
	else {
		eventargs.VerificationMethodString = "";
	}
	}
	catch {
		log.Error("TransactionToEvent Error #21");
	}
	try {
	eventargs.ReceiptData = param.ReceiptData ?? "";
	// The status is written as four uppercase hex digits, so 255 becomes "00FF".
	if (param.Status != null)
		eventargs.Status = ((int) param.Status).ToString("X4");
	else
		eventargs.Status = "";
	}
	catch {
		log.Error("TransactionToEvent Error #22");
	}
	eventargs.UnmaskedPan = param.UnmaskedPAN ?? "";

	return eventargs;
	}

	public static DisplayEventArgs TransactionStatusUpdatedToEventArgs(Response parameters) {

	// A null title is left out, so the first line is then the dialog text.
	String ReplyText = (parameters.DialogTitle != null ? parameters.DialogTitle + "\n" : "") + parameters.DialogText;

	DisplayEventArgs eventargs = new DisplayEventArgs();

	// Splitting keeps empty entries, so blank lines in the dialog text stay as empty lines.
	eventargs.Lines = ReplyText.Split(new String[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
	// The transaction counts as successful only when the result is exactly 0.
	eventargs.TransactionSuccessful = (parameters.TransactionResult != null && parameters.TransactionResult == 0);
	eventargs.Options = parameters.DialogOptions;
	// A null dialog type maps to `Undefined`.
	eventargs.DialogType = (DialogTypeEnum) (parameters.DialogType ?? (int) DialogTypeEnum.Undefined);

	return eventargs;
	}

	public static SettleCompletedEventArgs SettleToEventArgs(Response param) {

	List<String> CardTotals = new List<string>();
	decimal Amount = 0;

	// The card totals come as repeating groups of 12 items. Index 0 of each group has no case and
	// is skipped, indexes 1 to 11 become labelled lines, and a blank line ends each group. The
	// counter then returns to 0, so item 12 starts the next group.
	int count = 0;
	if (param.CardTotals != null) {
		foreach (String item in param.CardTotals) {
			switch (count++) {
				case 1:
					CardTotals.Add("Card group name:        " + item);
					break;
				case 2:
					CardTotals.Add("Currency code:          " + item);
					break;
				case 3:
					CardTotals.Add("Number of debits:       " + item);
					break;
				case 4:
					Amount = 0;
					// Amounts are parsed with the current culture and divided by 100. An
					// unparsable value becomes 0, so 5000 shows as 50.00 and -5000 shows as
					// -50.00.
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit base amount:      " + String.Format("{0:0.00}", Amount));
					break;
				case 5:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit surcharge amount: " + String.Format("{0:0.00}", Amount));
					break;
				case 6:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit cashback amount:  " + String.Format("{0:0.00}", Amount));
					break;
				case 7:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit extra amount:     " + String.Format("{0:0.00}", Amount));
					break;
				case 8:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit VAT amount:       " + String.Format("{0:0.00}", Amount));
					break;
				case 9:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Debit total amount:     " + String.Format("{0:0.00}", Amount));
					break;
				case 10:
					CardTotals.Add("Number of credits:      " + item);
					break;
				case 11:
					Amount = 0;
					Decimal.TryParse(item, out Amount);
					if (Amount != 0)
						Amount = Amount / 100;
					CardTotals.Add("Credit total amount:    " + String.Format("{0:0.00}", Amount));
					CardTotals.Add("");
					break;
			}
			if (count >= 12)
				count = 0;
		}
	}

	// The batch timestamp becomes the start of the range, and the response timestamp becomes its
	// end.
	return new SettleCompletedEventArgs {
	CardTotals = CardTotals,
	AcquirerId = param.AcquirerId,
	TerminalId = param.TerminalId,
	MerchantId = param.MerchantId,
	BatchReference = param.BatchReference,
	FromTimestamp = param.BatchTimestamp,
	ToTimestamp = param.Timestamp
	};
	}

	private static IEnumerable<string> Split(string str, int chunkSize) {
	// The string is cut into whole chunks, and any shorter remainder is dropped, so "abcdefg" with
	// size 3 gives "abc" and "def".
	return Enumerable.Range(0, str.Length / chunkSize).Select(i => str.Substring(i * chunkSize, chunkSize));
	}

	}
}
