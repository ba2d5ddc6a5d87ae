/*
 * Holds the fields of a receipt as strings, either checked on the way in or, through
 * CreateWithoutValidation, stored as given. Each protected setter rejects a null or a value that
 * fails its RegexLib pattern with ArgumentNullException or ArgumentException. The setters for
 * ReceiptTotal and NegativeTotal record in two flags whether the receipt is a refund or a non-zero
 * sale. The VAT setters read those flags to check the sign of each VAT amount, so both
 * constructors set the totals before the VAT entries. The typed constructor formats its values
 * with the shared Swedish culture and then passes them through the same setters.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using TeldeLor.Api.ServiceModel.Utils;


namespace TeldeLor.Api
{
    public class ReceiptData
    {
        /// <summary>
        /// Values for the receipt type; the ReceiptType setter checks only
        /// RegexLib.ReceiptTypeRegex, not these constants.
        /// </summary>
        public const string NormalReceiptType = "normal";
        public const string CopyReceiptType = "kopia";
        public const string TrainingReceiptType = "ovning";
        public const string ProFormaReceiptType = "profo";

        /// <summary>
        /// Used as the parameter name in the exceptions the setters throw.
        /// </summary>
        public const string OrganisationNumberPropName = "OrganisationNumber";
        public const string PosIdPropName = "PosId";
        public const string DateTimePropName = "DateTime";
        public const string ReceiptIdPropName = "ReceiptId";
        public const string ReceiptTypePropName = "ReceiptType";
        public const string ReceiptTotalPropName = "ReceiptTotal";
        public const string NegativeTotalPropName = "NegativeTotal";
        public const string Vat1PropName = "Vat1";
        public const string Vat2PropName = "Vat2";
        public const string Vat3PropName = "Vat3";
        public const string Vat4PropName = "Vat4";

        /// <summary>
        /// Zero as DecimalAmountToString formats it, with a comma decimal separator. It is the
        /// default NegativeTotal, and it is compared as an exact string, so any other spelling of
        /// zero that the patterns accept counts as non-zero.
        /// </summary>
        private const string ZeroString = "0,00";

        private static readonly CultureInfo CultureInfo;
        /// <summary>
        /// Set when ReceiptTotal starts with '-' or when NegativeTotal marks a refund; never
        /// cleared. NegativeTotal and CheckVat read it.
        /// </summary>
        private bool _isRefundReceipt;
        /// <summary>
        /// Set when ReceiptTotal is non-negative and not exactly "0,00"; never cleared.
        /// </summary>
        private bool _isNonZeroSales;

        private string _dateTime;
        private string _receiptId;
        private string _posId;
        private string _organisationNumber;
        private string _receiptTotal;
        private string _negativeTotal;
        private string _receiptType;
        private string _vat1;
        private string _vat2;
        private string _vat3;
        private string _vat4;


        /// <summary>
        /// sv-SE gives ',' as the decimal separator, so 1234.5m formats as "1234,50". Setting the
        /// negative sign to '-' keeps formatted negatives starting with the character the
        /// ReceiptTotal setter tests for.
        /// </summary>
        static ReceiptData()
        {
            CultureInfo = new CultureInfo("sv-SE");
            CultureInfo.NumberFormat.CurrencyGroupSizes = new int[] { 0 };
            CultureInfo.NumberFormat.NegativeSign = "-";
        }


        /// <summary>
        /// The typed constructor fills this as twelve digits in yyyyMMddHHmm form.
        /// </summary>
        public string DateTime 
        {
            get { return _dateTime; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(DateTimePropName);
                }
                if (!RegexLib.DateTimeRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", DateTimePropName);
                }
                _dateTime = value;
            }
        }

        public string ReceiptId 
        {
            get { return _receiptId; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(ReceiptIdPropName);
                }
                if (!RegexLib.ReceiptIdRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", ReceiptIdPropName);
                }
                _receiptId = value;
            }
        }

        public string PosId
        {
            get { return _posId; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(PosIdPropName);
                }
                if (!RegexLib.PosIdRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", PosIdPropName);
                }
                _posId = value;
            }
        }

        public string OrganisationNumber
        {
            get { return _organisationNumber; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(OrganisationNumberPropName);
                }
                if (!RegexLib.OrganisationNumberRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", OrganisationNumberPropName);
                }
                _organisationNumber = value;
            }
        }

        public string ReceiptTotal
        {
            get { return _receiptTotal; }
            // Null is accepted here because NegativeTotal can derive the total later. "-125,00"
            // marks a refund, "125,00" a non-zero sale, and "0,00" neither. The flags are only
            // ever set, so assigning twice can leave both true.
            protected set
            {
                if (value != null)
                {
                    if (!RegexLib.SignedDecimalRegex.Match(value).Success)
                    {
                        throw new ArgumentException("invalid format", ReceiptTotalPropName);
                    }
                    
                    if (value.StartsWith("-"))
                    {
                        _isRefundReceipt = true;
                    }
                    else if (value != ZeroString)
                    {
                        _isNonZeroSales = true;
                    }
                }
                _receiptTotal = value;
            }
        }

        public string NegativeTotal
        {
            get { return _negativeTotal; }
            // Must run after ReceiptTotal, since every branch depends on it and on the flags it
            // set. If both totals are null this throws; if only this one is null, it defaults to
            // "0,00" without touching the flags.
            protected set
            {
                if (value == null)
                {
                    if (ReceiptTotal == null)
                    {
                        throw new ArgumentNullException(NegativeTotalPropName);
                    }
                    _negativeTotal = ZeroString;
                    return;
                }
                
                if (!RegexLib.UnsignedDecimalRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", NegativeTotalPropName);
                }

                // No total was given, so it is derived: "50,00" gives ReceiptTotal "-50,00". The
                // assignment goes back through the ReceiptTotal setter and is validated there.
                if (ReceiptTotal == null)
                {
                    _isRefundReceipt = true;
                    ReceiptTotal = "-" + value;
                }
                else if (_isRefundReceipt)
                {
                    // Drops the leading '-' before comparing, so "-50,00" matches "50,00".
                    if (_receiptTotal.Substring(1) != value)
                    {
                        throw new ArgumentException("ReceiptTotal and NegativeTotal do not match", ReceiptTotalPropName);
                    }
                }
                else if (_isNonZeroSales)
                {
                    // A non-zero sale may only carry a zero negative total.
                    if (value != ZeroString)
                    {
                        throw new ArgumentException("ReceiptTotal and NegativeTotal cannot both be set",
                            NegativeTotalPropName);
                    }
                }
                else
                {
                    // Reached when ReceiptTotal is zero. Even NegativeTotal "0,00" lands here and
                    // marks a refund, so every VAT amount must then start with "0," or '-'.
                    _isRefundReceipt = true;
                }

                _negativeTotal = value;
            }
        }

        public string ReceiptType
        {
            get { return _receiptType; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(ReceiptTypePropName);
                }
                if (!RegexLib.ReceiptTypeRegex.Match(value).Success)
                {
                    throw new ArgumentException("invalid format", ReceiptTypePropName);
                }
                _receiptType = value;
            }
        }

        /// <summary>
        /// A null value leaves the VAT entry unset. Otherwise the text after the first ';' is the
        /// amount. For example, "25,00;-5,00" passes on a refund and "25,00;5,00" does not. A sale
        /// rejects any amount starting with '-'.
        /// </summary>
        private void CheckVat(string value, string propName)
        {
            if (value == null)
            {
                return;
            }

            if (!RegexLib.VatRegex.Match(value).Success)
            {
                throw new ArgumentException("invalid format", propName);
            }

            var parts = value.Split(';');
            if (parts.Length > 1)
            {
                if (_isRefundReceipt)
                {
                    if (!parts[1].StartsWith("0,") && !parts[1].StartsWith("-"))
                    {
                        throw new ArgumentException("refund receipts must have zero or negative VAT amount", propName);
                    }
                }
                else if (parts[1].StartsWith("-"))
                {
                    throw new ArgumentException("sales receipts must have zero or positive VAT amount", propName);
                }
            }
        }

        public string Vat1
        {
            get { return _vat1; }
            protected set
            {
                CheckVat(value, Vat1PropName);
                _vat1 = value;
            }
        }

        public string Vat2
        {
            get { return _vat2; }
            protected set
            {
                CheckVat(value, Vat2PropName);
                _vat2 = value;
            }
        }

        public string Vat3
        {
            get { return _vat3; }
            protected set
            {
                CheckVat(value, Vat3PropName);
                _vat3 = value;
            }
        }

        public string Vat4
        {
            get { return _vat4; }
            protected set
            {
                CheckVat(value, Vat4PropName);
                _vat4 = value;
            }
        }

        /// <summary>
        /// Assignment order matters: ReceiptTotal before NegativeTotal, and both before the VAT
        /// entries whose checks read the flags.
        /// </summary>
        public ReceiptData(
            string receiptType,
            string dateTime,
            string receiptId,
            string posId,
            string organisationNumber,
            string receiptTotal,
            string negativeTotal,
            string vat1,
            string vat2,
            string vat3,
            string vat4)
        {
            DateTime = dateTime;
            ReceiptId = receiptId;
            PosId = posId;
            OrganisationNumber = organisationNumber;
            ReceiptType = receiptType;
            ReceiptTotal = receiptTotal;
            NegativeTotal = negativeTotal;
            Vat1 = vat1;
            Vat2 = vat2;
            Vat3 = vat3;
            Vat4 = vat4;

            // Final cross-check. Unless the negative total is "0,00", the receipt total must be
            // its negation, e.g. "-50,00" with "50,00". ReceiptTotal "0,00" with NegativeTotal
            // "10,00" passes the setter but throws here.
            if (_negativeTotal != ZeroString && _receiptTotal != "-" + _negativeTotal)
            {
                throw new ArgumentException("receiptTotal does not match negativeTotal", ReceiptTotalPropName);
            }

        }

        public ReceiptData(string receiptType,
            DateTime dateTime,
            long receiptId,
            string posId,
            string organisationNumber,
            decimal receiptTotal,
            decimal negativeTotal,
            ReceiptVatEntry vat1,
            ReceiptVatEntry vat2,
            ReceiptVatEntry vat3,
            ReceiptVatEntry vat4)
        {
            // Allows either total to be zero. With receiptTotal -30 and negativeTotal 0, this
            // check passes, but the NegativeTotal setter then compares "30,00" with "0,00" and
            // throws. A typed refund must therefore supply negativeTotal.
            if (negativeTotal != 0 && receiptTotal != 0 && receiptTotal != -negativeTotal)
            {
                throw new ArgumentException("receiptTotal does not match negativeTotal", ReceiptTotalPropName);
            }

            DateTime = DateTimeToString(dateTime);
            // Invariant culture keeps the digits free of culture-specific characters before
            // ReceiptIdRegex is applied.
            ReceiptId = receiptId.ToString(CultureInfo.InvariantCulture);
            PosId = posId;
            OrganisationNumber = organisationNumber;
            ReceiptType = receiptType;
            ReceiptTotal = DecimalAmountToString(receiptTotal);
            NegativeTotal = DecimalAmountToString(negativeTotal);
            // A null entry leaves that VAT field null rather than calling the setter.
            if (vat1 != null)
            {
                Vat1 = DecimalToVatString(vat1.Percentage, vat1.Amount);
            }
            if (vat2 != null)
            {
                Vat2 = DecimalToVatString(vat2.Percentage, vat2.Amount);
            }
            if (vat3 != null)
            {
                Vat3 = DecimalToVatString(vat3.Percentage, vat3.Amount);
            }
            if (vat4 != null)
            {
                Vat4 = DecimalToVatString(vat4.Percentage, vat4.Amount);
            }
        }

        /// <summary>
        /// Formats with the current culture: year, month, day, then 24-hour hour and minute, with
        /// no separators and no seconds.
        /// </summary>
        public static string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmm");
        }

        public static string DecimalAmountToString(decimal amount)
        {
            // Always two decimals with a ',' separator, e.g. -12m gives "-12,00".
            return amount.ToString("0.00", CultureInfo);
        }

        public static string DecimalToVatString(decimal percentage, decimal amount)
        {
            // Joins percentage and amount with ';', e.g. 25m and 10m give "25,00;10,00", the form
            // CheckVat splits.
            return (DecimalAmountToString(percentage) + ";" + DecimalAmountToString(amount));
        }

        /// <summary>
        /// Leaves every field null and both flags false; CreateWithoutValidation and derived types
        /// start from here.
        /// </summary>
        protected ReceiptData()
        {
        }

        /// <summary>
        /// Writes the backing fields directly, skipping every pattern, null and total check. Both
        /// flags stay false whatever the totals say.
        /// </summary>
        public static ReceiptData CreateWithoutValidation(
            string receiptType,
            string dateTime,
            string receiptId,
            string posId,
            string organisationNumber,
            string receiptTotal,
            string negativeTotal,
            string vat1,
            string vat2,
            string vat3,
            string vat4)
        {
            var r = new ReceiptData();
            r._receiptType = receiptType;
            r._dateTime = dateTime;
            r._receiptId = receiptId;
            r._posId = posId;
            r._organisationNumber = organisationNumber;
            r._receiptTotal = receiptTotal;
            r._negativeTotal = negativeTotal;
            r._vat1 = vat1;
            r._vat2 = vat2;
            r._vat3 = vat3;
            r._vat4 = vat4;
            return r;
        }
    }
}
