namespace TeldeLor.Api.ServiceModel.Utils
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Field formats shared by ReceiptData, Communication and the XCCSP requests. Amounts use a
    /// decimal comma and two decimals ("12,50", "-12,50"); a VAT field is "rate;amount".
    /// </summary>
    public static class RegexLib
    {
        /// <summary>
        /// yyyyMMddHHmm, e.g. "201401311530".
        /// </summary>
        public static readonly Regex DateTimeRegex =
            new Regex(@"^\d{4}(0[1-9]|1[0-2])(0[1-9]|[12]\d|3[01])([01]\d|2[0-3])[0-5]\d$", RegexOptions.Compiled);

        /// <summary>
        /// 1 to 12 digits.
        /// </summary>
        public static readonly Regex ReceiptIdRegex =
            new Regex(@"^\d{1,12}$", RegexOptions.Compiled);

        /// <summary>
        /// 1 to 16 printable characters.
        /// </summary>
        public static readonly Regex PosIdRegex =
            new Regex(@"^[\x20-\x7E]{1,16}$", RegexOptions.Compiled);

        /// <summary>
        /// Ten digits, without dash.
        /// </summary>
        public static readonly Regex OrganisationNumberRegex =
            new Regex(@"^\d{10}$", RegexOptions.Compiled);

        public static readonly Regex SignedDecimalRegex =
            new Regex(@"^-?\d{1,12},\d{2}$", RegexOptions.Compiled);

        public static readonly Regex UnsignedDecimalRegex =
            new Regex(@"^\d{1,12},\d{2}$", RegexOptions.Compiled);

        public static readonly Regex ReceiptTypeRegex =
            new Regex("^(?:normal|kopia|ovning|profo)$", RegexOptions.Compiled);

        /// <summary>
        /// VAT rate (0 to 99) and VAT amount, e.g. "25,00;10,00" or "25,00;-10,00".
        /// </summary>
        public static readonly Regex VatRegex =
            new Regex(@"^\d{1,2},\d{2};-?\d{1,12},\d{2}$", RegexOptions.Compiled);
    }
}
