/*
 * Checks a six-digit time-based one-time code against a key derived from the current UTC weekday.
 * IsValid builds a new Totp through GetTotp, whose key comes from GenerateTodays rotating the
 * seven Secret parts, and asks HasOtpBeenUsed only about codes that verified. No state is kept
 * between calls, so the key is rebuilt on every check.
 */
using OtpNet;
using System;
using System.Text;

namespace Otp
{
    public static class OtpHandler
    {
        /// <summary>
        /// Exactly seven parts, the count GenerateTodays requires; index 0 is used first on Monday
        /// and index 6 first on Sunday.
        /// </summary>
        private static readonly string[] Secret = new string[]
        {
            "SECRET_PART_1",
            "SECRET_PART_2",
            "SECRET_PART_3",
            "SECRET_PART_4",
            "SECRET_PART_5",
            "SECRET_PART_6",
            "SECRET_PART_7"
        };

        /// <summary>
        /// AlreadyUsed and Okay are only returned for codes that passed verification; every failed
        /// code is NotValid.
        /// </summary>
        public enum OtpValidState
        {
            NotValid,
            AlreadyUsed,
            Okay
        }

        public static OtpValidState IsValid(string totpValue)
        {
            if (string.IsNullOrWhiteSpace(totpValue))
                throw new ArgumentException($"'{nameof(totpValue)}' cannot be null or whitespace.", nameof(totpValue));

            var otp = GetTotp();

            // The network-delay window also accepts codes from the neighbouring 30-second steps,
            // and the matched step is discarded.
            if (otp.VerifyTotp(totpValue, out long _, VerificationWindow.RfcSpecifiedNetworkDelay))
                return HasOtpBeenUsed(totpValue) ? OtpValidState.AlreadyUsed : OtpValidState.Okay;
            else
                return OtpValidState.NotValid;
        }

        private static Totp GetTotp()
        {
            // Uses 30-second steps, SHA-1 and six digits; the key bytes change when the UTC
            // weekday changes.
            var totp = new Totp(Encoding.Default.GetBytes(GenerateTodays(Secret)), 30 * 1, OtpHashMode.Sha1, 6);
            return totp;
        }

        private static string GenerateTodays(string[] strings)
        {
            if (strings.Length != 7)
                throw new ArgumentException("Must be 7 items", nameof(strings));

            var currentDay = DateTime.UtcNow.DayOfWeek;
            Console.WriteLine((int)currentDay);
            var build = new StringBuilder();
            // Starts at today's part and wraps around: on Wednesday the order is parts 2, 3, 4, 5,
            // 6, 0, 1, each followed by "#", so all seven parts appear every day.
            for (int itteration = 0; itteration < 7; itteration++)
            {
                switch (currentDay)
                {
                    case DayOfWeek.Monday:
                        build.Append(strings[0]);
                        currentDay = DayOfWeek.Tuesday;
                        break;
                    case DayOfWeek.Tuesday:
                        build.Append(strings[1]);
                        currentDay = DayOfWeek.Wednesday;
                        break;
                    case DayOfWeek.Wednesday:
                        build.Append(strings[2]);
                        currentDay = DayOfWeek.Thursday;
                        break;
                    case DayOfWeek.Thursday:
                        build.Append(strings[3]);
                        currentDay = DayOfWeek.Friday;
                        break;
                    case DayOfWeek.Friday:
                        build.Append(strings[4]);
                        currentDay = DayOfWeek.Saturday;
                        break;
                    case DayOfWeek.Saturday:
                        build.Append(strings[5]);
                        currentDay = DayOfWeek.Sunday;
                        break;
                    case DayOfWeek.Sunday:
                        build.Append(strings[6]);
                        currentDay = DayOfWeek.Monday;
                        break;
                }
                build.Append("#");
            }
            return build.ToString();
        }

        private static bool HasOtpBeenUsed(string totpValue)
        {
            // Rejects the same null or blank input that IsValid rejects.
            if (string.IsNullOrWhiteSpace(totpValue))
                throw new ArgumentException($"'{nameof(totpValue)}' cannot be null or whitespace.", nameof(totpValue));
            return false;
        }
    }
}
