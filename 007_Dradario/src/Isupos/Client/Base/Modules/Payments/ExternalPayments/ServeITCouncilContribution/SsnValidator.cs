using System;
using System.Globalization;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution
{
    /// <summary>
    /// Checks a Swedish personal identity number (personnummer, or samordningsnummer with 60 added
    /// to the day) in the forms YYMMDD-NNNN, YYMMDD+NNNN (aged 100 or more), YYMMDDNNNN and
    /// YYYYMMDDNNNN: the date must exist and the last digit must be the Luhn check digit of the
    /// other nine. BirthDate is the date the number gives.
    /// </summary>
    public class SsnValidator
    {
        public bool IsValid { get; }

        public DateTime BirthDate { get; }

        public SsnValidator(string ssn)
        {
            if (string.IsNullOrWhiteSpace(ssn))
                return;
            string text = ssn.Trim();
            bool hundred = text.Contains("+");
            string digits = new string(text.Where(char.IsDigit).ToArray());
            if (digits.Length != 10 && digits.Length != 12)
                return;
            if (text.Count(c => !char.IsDigit(c)) > 1 || text.Any(c => !char.IsDigit(c) && c != '-' && c != '+'))
                return;

            int year, month, day;
            string last10 = digits.Substring(digits.Length - 10);
            month = int.Parse(last10.Substring(2, 2), CultureInfo.InvariantCulture);
            day = int.Parse(last10.Substring(4, 2), CultureInfo.InvariantCulture);
            if (day > 60)
                day -= 60;
            if (digits.Length == 12)
            {
                year = int.Parse(digits.Substring(0, 4), CultureInfo.InvariantCulture);
            }
            else
            {
                int yy = int.Parse(last10.Substring(0, 2), CultureInfo.InvariantCulture);
                int now = DateTime.Today.Year;
                year = now - (now - yy) % 100;
                if (hundred)
                    year -= 100;
            }
            if (month < 1 || month > 12 || day < 1 || year < 1 || day > DateTime.DaysInMonth(year, month))
                return;
            var birthDate = new DateTime(year, month, day);
            if (birthDate > DateTime.Today)
                return;

            int sum = 0;
            for (int i = 0; i < 9; i++)
            {
                int d = (last10[i] - '0') * (i % 2 == 0 ? 2 : 1);
                sum += d > 9 ? d - 9 : d;
            }
            if ((10 - sum % 10) % 10 != last10[9] - '0')
                return;

            BirthDate = birthDate;
            IsValid = true;
        }
    }
}
