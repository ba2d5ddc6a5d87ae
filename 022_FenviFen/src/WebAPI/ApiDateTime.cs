/*
 * Converts between DateTime and the compact API text form yyyyMMddTHHmmss, which has no separators
 * and no time zone.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FenviFen.WebAPI
{    
    public class ApiDateTime
    {
        public const string API_DATETIME_FORMAT = "yyyyMMddTHHmmss";
        public const string API_DATETIME_MATCH_REGEX = @"^\d{4}\d{2}\d{2}T\d{2}\d{2}\d{2}$";

        /// <summary>
        /// Private, so the class is used only through its static methods.
        /// </summary>
        private ApiDateTime() { }

        /// <summary>
        /// Converts DateTime to string using the internal API_DATETIME_FORMAT
        /// </summary>
        public static string ToString(DateTime dateTime)
        {
            return dateTime.ToString(API_DATETIME_FORMAT);
        }

        public static DateTime ToDateTime(string apiDateTimeString)
        {
            // The pattern checks only the shape (eight digits, T, six digits). Values such as
            // month 13 pass here and are rejected by ParseExact, which throws the same exception.
            Regex regexp = new Regex(API_DATETIME_MATCH_REGEX);

            // validate string
            if (!regexp.IsMatch(apiDateTimeString))
            {
                throw new InvalidApiDateTimeFormatException($"Invalid Date-Time format. Valid format is: {API_DATETIME_FORMAT}");
            }
            
            // try parsing to DateTime
            try
            {
                // AssumeLocal gives the parsed value Kind Local.
                return (DateTime.ParseExact(apiDateTimeString, API_DATETIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal));
            }
            catch {
                throw new InvalidApiDateTimeFormatException($"Invalid Date-Time format. Valid format is: {API_DATETIME_FORMAT}");
            }                        
        }
    }
}
