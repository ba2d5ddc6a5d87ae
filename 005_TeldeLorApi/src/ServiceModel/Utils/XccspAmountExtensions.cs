/*
 * Converts decimals to and from the wire amount format. Both directions use one NumberFormatInfo,
 * so "," is the decimal separator whatever the current culture is.
 */
namespace TeldeLor.Api.ServiceModel.Utils
{
    using System.Globalization;

    /// <summary>
    /// Amounts on the wire: decimal comma, two decimals, no group separator ("-1234,50").
    /// </summary>
    public static class XccspAmountExtensions
    {
        private static readonly NumberFormatInfo AmountFormat = new NumberFormatInfo
                                                                    {
                                                                        NumberDecimalSeparator = ",",
                                                                        NegativeSign = "-"
                                                                    };

        public static string ToXccspAmountString(this decimal amount)
        {
            // The format has no group separator, and it always writes two decimals: 1234.5m
            // becomes "1234,50".
            return amount.ToString("0.00", AmountFormat);
        }

        public static bool TryParseXccspAmountString(this string text, out decimal amount)
        {
            amount = 0m;
            // The regex check comes before parsing, so "12.50", "1,5" and null all fail here, with
            // amount left at 0.
            if (text == null || !RegexLib.SignedDecimalRegex.Match(text).Success)
                return false;
            // AllowDecimalPoint reads the "," from AmountFormat, so "-12,50" gives -12.50m.
            return decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, AmountFormat, out amount);
        }
    }
}
