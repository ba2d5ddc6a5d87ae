/*
 * Describes a receipt request whose XML carries every value as text, while typed properties give
 * parsed access to the same data. Each value keeps a string field, which the serializer reads and
 * writes, and a nullable cached parse. Setting the string clears the cache, setting the typed
 * property fills both, and the typed getter parses on first use and throws FormatException on bad
 * text. Validate checks the raw strings against patterns rather than the parsed values, then walks
 * the VAT list.
 */
namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    using TeldeLor.Api.ServiceModel.Exceptions;
    using TeldeLor.Api.ServiceModel.Utils;

    [Serializable]
    [XmlRoot("Receipt", Namespace = XccspConstants.Namespace)]
    public class XccspReceipt : XccspRequestBase
    {
        public enum ReceiptTypes
        {
            normal = 0,
            kopia = 1,
            ovning = 2,
            profo = 3,
        }

        /// <summary>
        /// Matches exactly the lower-case names that the ReceiptType setter produces.
        /// </summary>
        private static readonly Regex ReceiptTypeRegex =
            new Regex("^(?:normal|kopia|ovning|profo)$", RegexOptions.Compiled);

        /// <summary>
        /// One to twelve digits, the same range that the ReceiptId setter enforces through
        /// MaxReceiptId.
        /// </summary>
        private static readonly Regex ReceiptIdRegex =
            new Regex(@"^\d{1,12}$", RegexOptions.Compiled);

        private const ulong MaxReceiptId = 999999999999;

        /// <summary>
        /// Stored as a number, so the XML holds 0 or 1. Validate rejects anything above 1, and the
        /// bool view treats only 1 as true.
        /// </summary>
        [XmlElement("IsNewSession")]
        public uint IsNewSessionByte;

        [XmlIgnore]
        public bool IsNewSession
        {
            get { return IsNewSessionByte == 1; }
            set { IsNewSessionByte = value ? (byte) 1 : (byte) 0; }
        }

        [XmlElement("SerialNo")]
        public uint SerialNo;

        private DateTime? _dateTime;

        private string _dateTimeString;

        [XmlElement("Date")]
        public string DateTimeString
        {
            get { return _dateTimeString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // The value is trimmed when set, so surrounding whitespace from the XML does not
                // break the 12-character length check in the getter.
                _dateTimeString = value.Trim();
                _dateTime = null;
            }
        }

        [XmlIgnore]
        public DateTime DateTime
        {
            get
            {
                if (_dateTime != null)
                    return (DateTime) _dateTime;

                // Characters 0-3 are the year, 4-5 the month, 6-7 the day, 8-9 the hour and 10-11
                // the minute, with seconds fixed at zero. A non-digit or an out-of-range part such
                // as month 13 is swallowed by the catch and reported by the FormatException below.
                if (_dateTimeString != null && _dateTimeString.Length == 12)
                {
                    try
                    {
                        var result = new DateTime(
                            int.Parse(_dateTimeString.Substring(0, 4)),
                            int.Parse(_dateTimeString.Substring(4, 2)),
                            int.Parse(_dateTimeString.Substring(6, 2)),
                            int.Parse(_dateTimeString.Substring(8, 2)),
                            int.Parse(_dateTimeString.Substring(10, 2)),
                            0);
                        _dateTime = result;
                        return result;
                    }
                    catch (Exception)
                    {
                    }
                }

                throw new FormatException(string.Format("Invalid DateTime: '{0}'", _dateTimeString));
            }
            set
            {
                _dateTime = value;
                // Writes the same 12-character layout the getter parses. The stored text drops
                // seconds, while the cached value keeps them.
                _dateTimeString = value.ToString("yyyyMMddHHmm");
            }
        }

        private ulong? _receiptId;

        private string _receiptIdString;

        [XmlElement("ReceiptId")]
        public string ReceiptIdString
        {
            get { return _receiptIdString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _receiptIdString = value;
                _receiptId = null;
            }
        }

        [XmlIgnore]
        public ulong ReceiptId
        {
            get
            {
                if (_receiptId != null)
                    return _receiptId ?? 0;

                ulong result;
                // Parsing here uses ulong.TryParse with its default number style; the digits-only
                // pattern is applied separately in Validate.
                if (_receiptIdString != null && ulong.TryParse(_receiptIdString, out result))
                {
                    _receiptId = result;
                    return result;
                }

                throw new FormatException(string.Format("Invalid ReceiptId: '{0}'", _receiptIdString));
            }
            set
            {
                // Values above twelve nines are refused, so the stored text never exceeds the
                // twelve digits that Validate allows.
                if (value > MaxReceiptId)
                    throw new ArgumentOutOfRangeException();

                _receiptId = value;
                _receiptIdString = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private decimal? _receiptTotal;

        private string _receiptTotalString;

        [XmlElement("ReceiptTotal")]
        public string ReceiptTotalString
        {
            get { return _receiptTotalString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _receiptTotal = null;
                _receiptTotalString = value;
            }
        }

        [XmlIgnore]
        public decimal ReceiptTotal
        {
            get
            {
                if (_receiptTotal != null)
                    return _receiptTotal ?? 0.0m;

                decimal result;
                // Amount text is read and written through the TryParseXccspAmountString and
                // ToXccspAmountString extensions, so a value set here round-trips through the same
                // format the getter parses.
                if (_receiptTotalString != null
                    && _receiptTotalString.TryParseXccspAmountString(out result))
                {
                    _receiptTotal = result;
                    return result;
                }

                throw new FormatException(string.Format("Invalid ReceiptTotal: '{0}'", _receiptTotalString));
            }
            set
            {
                _receiptTotal = value;
                _receiptTotalString = value.ToXccspAmountString();
            }
        }

        private decimal? _negativeTotal;

        private string _negativeTotalString;

        [XmlElement("NegativeTotal")]
        public string NegativeTotalString
        {
            get { return _negativeTotalString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _negativeTotal = null;
                _negativeTotalString = value;
            }
        }

        [XmlIgnore]
        public decimal NegativeTotal
        {
            get
            {
                if (_negativeTotal != null)
                    return _negativeTotal ?? 0.0m;

                decimal result;
                // Uses the same caching scheme as ReceiptTotal: the string is the serialized form,
                // and the decimal is derived from it.
                if (_negativeTotalString != null
                    && _negativeTotalString.TryParseXccspAmountString(out result))
                {
                    _negativeTotal = result;
                    return result;
                }

                throw new FormatException(string.Format("Invalid NegativeTotal: '{0}'", _negativeTotalString));
            }
            set
            {
                _negativeTotal = value;
                _negativeTotalString = value.ToXccspAmountString();
            }
        }

        private ReceiptTypes? _receiptType;

        private string _receiptTypeString;

        [XmlElement("ReceiptType")]
        public string ReceiptTypeString
        {
            get { return _receiptTypeString; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                _receiptType = null;
                _receiptTypeString = value;
            }
        }

        [XmlIgnore]
        public ReceiptTypes ReceiptType
        {
            get
            {
                if (_receiptType != null)
                    return _receiptType ?? ReceiptTypes.normal;

                ReceiptTypes result;
                // Only the four exact lower-case names parse, and a null or differently cased
                // string throws. The setter lower-cases the enum name, so ReceiptTypes.kopia
                // becomes "kopia".
                switch (ReceiptTypeString)
                {
                    case "normal":
                        result = ReceiptTypes.normal;
                        break;
                    case "kopia":
                        result = ReceiptTypes.kopia;
                        break;
                    case "ovning":
                        result = ReceiptTypes.ovning;
                        break;
                    case "profo":
                        result = ReceiptTypes.profo;
                        break;
                    default:
                        throw new FormatException("Unknown receipt type");
                }
                _receiptType = result;
                return result;
            }
            set
            {
                _receiptType = value;
                _receiptTypeString = value.ToString().ToLower();
            }
        }

        [XmlArray]
        [XmlArrayItem("Vat", typeof(XccspReceiptVat))]
        public XccspReceiptVat[] VatList;

        public override void Validate()
        {
            // The base checks on PosId and OrgNo run first. Each later check throws at the first
            // bad field, so only one field is reported per call.
            base.Validate();

            if (IsNewSessionByte > 1)
            {
                throw new ValidationException("IsNewSession");
            }

            try
            {
                // Reading DateTime parses the string, so a malformed date raises FormatException
                // here, and the catch below maps it to a DateTime validation error.
                var d = DateTime;
                var now = System.DateTime.Now;

                // The year must be no earlier than the fixed lower bound and within one year of
                // the current local year. For example, a receipt dated two years ahead fails.
                if (d.Year < 2013 || Math.Abs(d.Year - now.Year) > 1)
                {
                    throw new ValidationException("DateTime");
                }
            }
            catch (ValidationException)
            {
                // The year check's own exception passes through unchanged. This clause must come
                // before the general catch, which would otherwise also catch it because
                // ValidationException is an Exception.
                throw;
            }
            catch (Exception)
            {
                throw new ValidationException("DateTime");
            }

            if (_receiptIdString == null || !(ReceiptIdRegex.Match(_receiptIdString).Success))
            {
                throw new ValidationException("ReceiptId");
            }

            if (_receiptTotalString == null || !(RegexLib.SignedDecimalRegex.Match(_receiptTotalString).Success))
            {
                throw new ValidationException("ReceiptTotal");
            }

            if (_negativeTotalString == null || !(RegexLib.SignedDecimalRegex.Match(_negativeTotalString).Success))
            {
                throw new ValidationException("NegativeTotal");
            }

            // Sign rule on the first characters: a NegativeTotal not starting with '0' requires a
            // ReceiptTotal starting with '-', and a ReceiptTotal starting with '-' requires a
            // NegativeTotal not starting with '0'. For example, a NegativeTotal starting with '-'
            // beside a ReceiptTotal starting with a digit fails the first test.
            if ((_negativeTotalString[0] != '0' && _receiptTotalString[0] != '-')
                || (_receiptTotalString[0] == '-' && _negativeTotalString[0] == '0'))
            {
                throw new ValidationException("NegativeTotal");
            }

            if (_receiptTypeString == null || !(ReceiptTypeRegex.Match(_receiptTypeString).Success))
            {
                throw new ValidationException("ReceiptType");
            }

            // A missing list and null entries are skipped. Each VAT line present runs its own
            // Validate, which may throw for its own fields.
            if (VatList != null)
            {
                foreach (var v in VatList)
                {
                    if (v != null)
                    {
                        v.Validate();
                    }
                }
            }
        }
    }
}
