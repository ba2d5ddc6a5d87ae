/*
 * Holds one VAT line of a receipt, serialized as Class, Percentage and Amount elements. Validate
 * checks the three fields in that order and throws a ValidationException naming the first one that
 * fails.
 */
namespace TeldeLor.Api.ServiceModel.Types
{
    using System;
    using System.Xml.Serialization;

    using TeldeLor.Api.ServiceModel.Exceptions;
    using TeldeLor.Api.ServiceModel.Utils;

    /// <summary>
    /// One VAT line of a receipt: class 1 to 4, rate and amount as wire strings.
    /// </summary>
    [Serializable]
    public class XccspReceiptVat
    {
        [XmlElement("Class")]
        public int Class;

        [XmlElement("Percentage")]
        public string PercentageString;

        [XmlElement("Amount")]
        public string AmountString;

        public void Validate()
        {
            // Class 0 or 5 fails, for example.
            if (Class < 1 || Class > 4)
                throw new ValidationException("Vat.Class");

            // "25,00" passes, while "25" and "25.00" fail, and so does a minus sign.
            if (PercentageString == null || !RegexLib.UnsignedDecimalRegex.Match(PercentageString).Success)
                throw new ValidationException("Vat.Percentage");

            // Unlike the rate, the amount may be negative, e.g. "-10,00".
            if (AmountString == null || !RegexLib.SignedDecimalRegex.Match(AmountString).Success)
                throw new ValidationException("Vat.Amount");
        }
    }
}
