using System;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// What differs between the country versions of the program: currency, language, journal,
    /// rounding and the country's rules. The country ("SE" or "NO") is the program's appSetting
    /// "Legal"; a program without it is the Swedish version.
    /// </summary>
    public static class LocaleManager
    {
        public static string Legal { get; } = ConfigurationManager.AppSettings["Legal"] ?? "SE";

        private static bool IsNorway { get { return Legal == "NO"; } }

        /// <summary>ISO 4217 currency code.</summary>
        public static string CurrencyCode { get { return IsNorway ? "NOK" : "SEK"; } }

        /// <summary>The numeric ISO 4217 code the Belrirex terminal takes.</summary>
        public static string BelrirexCurrencyCode { get { return IsNorway ? "0578" : "0752"; } }

        /// <summary>Culture name of the country's language and number formats.</summary>
        public static string Language { get { return IsNorway ? "nb-NO" : "sv-SE"; } }

        public static string DefaultDisplayLanguage { get { return IsNorway ? "Norsk" : "Svenska"; } }

        /// <summary>A database made by one country version is refused by another.</summary>
        public static string ExpectedDatabaseLanguageID { get { return Legal; } }

        /// <summary>Sweden's control unit, SIE and Swedish payment functions.</summary>
        public static bool UseSwedishFunctions { get { return !IsNorway; } }

        /// <summary>Norway requires every drawer opening to be tracked.</summary>
        public static bool HasDrawerWatchdog { get { return IsNorway; } }

        /// <summary>Norway keeps the SAF-T journal.</summary>
        public static JournalType JournalType { get { return IsNorway ? JournalType.SafT : JournalType.Legacy; } }

        /// <summary>Cash totals round to whole units (1) in both countries.</summary>
        public static int RoundingType { get { return 1; } }

        /// <summary>
        /// The organisation number as the country writes it: Swedish NNNNNN-NNNN, Norwegian nine
        /// digits.
        /// </summary>
        public static string FormatOrganisationNumber(string organisationNumber)
        {
            string digits = new string((organisationNumber ?? "").Where(char.IsDigit).ToArray());
            if (IsNorway)
                return digits;
            return digits.Length == 10 ? digits.Substring(0, 6) + "-" + digits.Substring(6) : organisationNumber ?? "";
        }

        /// <summary>
        /// Whether the person whose national id number is given is 18 or older (SE yyMMdd or
        /// yyyyMMdd, NO ddMMyy at the start).
        /// </summary>
        public static bool IsLegalAge(string governmentId)
        {
            string id = new string((governmentId ?? "").Where(char.IsDigit).ToArray());
            DateTime birthdate = DateTime.MaxValue;
            bool parsed;
            if (IsNorway)
                parsed = id.Length >= 6 && DateTime.TryParseExact(id.Substring(0, 6), "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate);
            else if (id.Length >= 12)
                parsed = DateTime.TryParseExact(id.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate);
            else
                parsed = id.Length >= 6 && DateTime.TryParseExact(id.Substring(0, 6), "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthdate);
            return parsed && birthdate.AddYears(18) <= DateTime.Today;
        }
    }
}
