/*
 * Event argument types that carry a payment terminal's result to subscribers, and LocalModeData,
 * which parses that result. LocalModeData takes numeric result and accumulator codes plus a
 * semicolon-separated string. From these it decides whether the string holds an error or a full
 * field set. Its typed properties then read single fields through GetField on each access. Each
 * event argument class adds nothing to PaypointResultEventArgs but its type, so a handler tells
 * completed from failed admin, reconciliation, reversal and transaction outcomes by the class it
 * receives.
 */
using System;

namespace Dradario.Bribera.PaypointIntegration.DataModel {
    public class AdminCompletedEventArgs : PaypointResultEventArgs {
        public AdminCompletedEventArgs(LocalModeData localModeData, string printNormal, string printSignature)
            : base(localModeData, printNormal, printSignature) {
    }
}

public class AdminFailedEventArgs : PaypointResultEventArgs {
    public AdminFailedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : base(localModeData, printNormal, printSignature)
    {
    }
}


public class DisconnectedEventArgs:PaypointResultEventArgs
{
    /// <summary>
    /// This constructor uses the base class's parameterless constructor and then sets properties
    /// directly, so PrintSignature is always null here and PrintNormal is null unless given.
    /// </summary>
    public DisconnectedEventArgs(LocalModeData localModeData, string printNormal = null)
    {
            LocalModeData = localModeData;
            PrintNormal = printNormal;
        }
}

public class LocalModeData
{
    /// <summary>
    /// Members are character codes: Ok is a space (32), so Rejected is 33 and
    /// AdditionalAuthorisationNeeded is 34, which is why the parsing constructor refuses any result
    /// below 32.
    /// </summary>
    public enum Results
    {
        Ok = ' ',
        Rejected,
        AdditionalAuthorisationNeeded
    };

    /// <summary>
    /// Unvalued members continue from the previous character, so CardHolderAlreadyMember is '1'.
    /// </summary>
    public enum AccumulatorValues
    {
        ApprovedOnline = ' ',
        ApprovedOffline = '"',
        RejectedOrNotUpdated = '0',
        CardHolderAlreadyMember
    };

    /// <summary>
    /// Members without a value count up from the one before, so Cashback is '3', Withdrawal is '9'
    /// and PssAdjustment is 'u'.
    /// </summary>
    public enum TransactionTypes
    {
        Purchase = '0',
        ReturnOfGoods,
        Reversal,
        Cashback,
        Authorisation,
        Adjustment,
        Deposit = '8',
        Withdrawal,
        DeleteAuthorisation = ' ',
        LoyaltyBonus = 's',
        PssAuthorisation,
        PssAdjustment
    };

    public enum VerificationMethods
    {
        Pin = '0',
        Signature,
        None,
        Loyalty
    };

    /// <summary>
    /// None is the NUL character and the rest run from '0', so IntegrationComponentError is '7'.
    /// Error parsing casts the third character of field 0 straight to this type, so an unlisted
    /// character yields an unnamed value rather than an exception.
    /// </summary>
    public enum ErrorTypes
    {
        None = '\0',
        Unknown = '0',
        GeneralTerminalError,
        CommunicationError,
        HostRejected,
        CancelledByCustomerOrOperator,
        CardRemoved,
        TerminalBusy,
        IntegrationComponentError
    };

    /// <summary>
    /// These are positions in the split string. The error layout reuses indices 0 and 1 (ErrorType,
    /// ErrorCode) for what the success layout calls IssuerPan and Timestamp. Counting on from 2,
    /// CardHolderId and LastIdx are 29, so a full record needs at least 30 fields.
    /// </summary>
    private enum FieldIndices
    {
        IssuerPan = 0,
        ErrorType = 0,
        Timestamp = 1,
        ErrorCode = 1,
        VerificationMethod = 2,
        SessionNumber,
        RetrievalReference,
        Reserved1,
        Amount,
        Expiry,
        Scode,
        Authorization,
        Retailer,
        TerminalId,
        AuthStatus,
        CardData,
        EmvData,
        Checksum,
        CardProduct,
        FinancialInstitution,
        TransactionId,
        EncryptedCardData,
        ProcessingCode,
        TransactionType,
        ApplicationLabel,
        ApplicationId,
        AuthorizationCode,
        CharStr,
        VatAmount,
        EncBonus,
        BonusAmount,
        CardHolderId,
        LastIdx = CardHolderId
    };

    /// <summary>
    /// This raw string marks a result with no financial data. The parsing constructor returns early
    /// on an exact match, and the other two constructors start their strings with it.
    /// </summary>
    private const string NoFinancialTransaction = "!0";
    /// <summary>
    /// Position inside field 0 of the character that holds the error type.
    /// </summary>
    private const int ErrorTypeIdx = 2;
    private readonly string[] _fields;
    private readonly string _localModeData;

    /// <summary>
    /// Every typed property reads through here. An index past the split array throws, so on
    /// instances built by the parameterless or the error-code constructor, whose array is empty,
    /// all of them throw.
    /// </summary>
    private string GetField(FieldIndices fieldIndex) {
        int idx = (int) fieldIndex;
        if (idx >= _fields.Length) {
            throw new IndexOutOfRangeException("Data not available for field " + fieldIndex);
        }
        return _fields[idx];
    }

    public LocalModeData() {
        _localModeData = NoFinancialTransaction;
        _fields = new string[0];
    }

    /// <summary>
    /// Builds a rejected result for an error raised outside the terminal. The raw string appends
    /// the enum's integer value, 55 for '7', and then the code, so errorCode 12 gives "!055;12;".
    /// </summary>
    public LocalModeData(int errorCode) {
        Result = Results.Rejected;
        Accumulator = AccumulatorValues.RejectedOrNotUpdated;
        ErrorType = ErrorTypes.IntegrationComponentError;
        SubError = errorCode;
        IsError = true;
        _fields = new string[0];
        _localModeData = NoFinancialTransaction + (int) ErrorType + ';' + errorCode + ';';
    }


    /// <summary>
    /// Both codes must be at least 32 (a space), the lowest value either enum defines; anything
    /// lower throws before the string is touched.
    /// </summary>
    public LocalModeData(int result, int accumulator, int issuerId, string localModeData) {
        if (result < ' ') {
            throw new ArgumentException("result has invalid value " + result, "result");
        }
        if (accumulator < ' ') {
            throw new ArgumentException("accumulator has invalid value " + accumulator, "accumulator");
        }
        if (localModeData == null) {
            throw new ArgumentNullException("localModeData");
        }
        _localModeData = localModeData;
        // Split keeps empty entries, so a trailing semicolon adds an empty last field that still
        // counts toward the field total.
        _fields = localModeData.Split(';');
        if (_fields.Length < 1) {
            throw new ArgumentException("invalid format '" + localModeData + "'", "localModeData");
        }
        Result = (Results) result;
        Accumulator = (AccumulatorValues) accumulator;
        IssuerId = issuerId;

        // Only on error will Excelio return any information not in the EMV-format

        if (localModeData == NoFinancialTransaction) {
            // No results
            return;
        }
        // A rejection counts as an error only when field 0 is longer than two characters.
        // Otherwise the record is flagged usable only with more than LastIdx fields; with fewer,
        // both flags stay false.
        if (Result == Results.Rejected && _fields.Length > 0 && _fields[0].Length > ErrorTypeIdx) {
            IsError = true;
            ErrorType = (ErrorTypes) _fields[0][ErrorTypeIdx];
            int errorCode;
            // A non-numeric code leaves SubError at 0.
            if (int.TryParse(_fields[1], out errorCode)) {
                SubError = errorCode;
            }
        } else if (_fields.Length > (int) FieldIndices.LastIdx) {
            IsDataAvailable = true;
        }
    }

    public bool IsError { get; private set; }
    public bool IsDataAvailable { get; private set; }
    public Results Result { get; private set; }
    public AccumulatorValues Accumulator { get; private set; }
    public ErrorTypes ErrorType { get; private set; }
    public int SubError { get; private set; }
    public int IssuerId { get; private set; }

    public string Pan {
        get {
                // Skip the first two characters, which are the issuer code
                return GetField(FieldIndices.IssuerPan).Substring(2);
            }
    }

    public DateTime Timestamp {
        get {
                // Expects exactly 14 digits in year, month, day, hour, minute, second order; any
                // other text makes ParseExact throw a FormatException.
                return DateTime.ParseExact(GetField(FieldIndices.Timestamp), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
            }
    }

    public TransactionTypes TransactionType {
        get {
                // Casts the field's first character, so "3" reads as Cashback; an empty field
                // throws.
                return (TransactionTypes) GetField(FieldIndices.TransactionType)[0];
            }
    }

    public VerificationMethods VerificationMethod {
        get {
                return (VerificationMethods) GetField(FieldIndices.VerificationMethod)[0];
            }
    }

    public string SessionNumber {
        get {
                return GetField(FieldIndices.SessionNumber);
            }
    }

    public string RetrievalReference {
        get {
                return GetField(FieldIndices.RetrievalReference);
            }
    }

    public decimal Amount {
        get {
                // The field holds minor units: "12550" becomes 125.50.
                return decimal.Parse(GetField(FieldIndices.Amount))/100;
            }
    }

    public string RetailerId {
        get {
                return GetField(FieldIndices.Retailer);
            }
    }

    public string TerminalId {
        get {
                return GetField(FieldIndices.TerminalId);
            }
    }

    public string ApplicationLabel {
        get {
                return GetField(FieldIndices.ApplicationLabel);
            }
    }

    public string ApplicationId {
        get {
                return GetField(FieldIndices.ApplicationId);
            }
    }

    public string EmvData {
        get {
                return GetField(FieldIndices.EmvData);
            }
    }

    public string FinancialInstitution {
        get {
                return GetField(FieldIndices.FinancialInstitution);
            }
    }

    public override string ToString() {
        // Returns the raw string exactly as given or built, not a view assembled from the fields.
        return _localModeData;
    }
}

/// <summary>
/// Base for every result event: the parsed terminal data plus two print texts. Its setters are
/// public, which DisconnectedEventArgs relies on instead of the three-argument constructor.
/// </summary>
public class PaypointResultEventArgs : EventArgs
{
    public LocalModeData LocalModeData { get; set; }

    public string PrintNormal { get; set; }
    public string PrintSignature { get; set; }

    public PaypointResultEventArgs()
    {
    }

    public PaypointResultEventArgs(LocalModeData localModeData, string printNormal, string printSignature)
    {
            LocalModeData = localModeData;
            PrintNormal = printNormal;
            PrintSignature = printSignature;
        }
}

public class ReconciliationCompletedEventArgs : PaypointResultEventArgs
{
    public ReconciliationCompletedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : 
        base(localModeData, printNormal, printSignature)
    {
    }
}

public class ReconciliationFailedEventArgs : PaypointResultEventArgs
{
    public ReconciliationFailedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : 
        base(localModeData, printNormal, printSignature)
    {
    }
}

public class ReversalCompletedEventArgs : PaypointResultEventArgs
{
    public ReversalCompletedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : 
        base(localModeData, printNormal, printSignature)
    {
    }
}

public class ReversalFailedEventArgs : PaypointResultEventArgs
{
    public ReversalFailedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : 
        base(localModeData, printNormal, printSignature)
    {
    }
}

public class TransactionCompletedEventArgs: PaypointResultEventArgs
{
    public TransactionCompletedEventArgs(LocalModeData localModeData, string printNormal, string printSignature)
        : base(localModeData, printNormal, printSignature) {
}
}

public class TransactionFailedEventArgs : PaypointResultEventArgs
{
    /// <summary>
    /// Leaves LocalModeData and both print texts null.
    /// </summary>
    public TransactionFailedEventArgs()
    {
    }

    public TransactionFailedEventArgs(LocalModeData localModeData, string printNormal, string printSignature) : 
        base(localModeData, printNormal, printSignature)
    {

    }
}

}
