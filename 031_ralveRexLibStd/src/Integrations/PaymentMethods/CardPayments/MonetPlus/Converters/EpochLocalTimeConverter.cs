/*
 * Reads JSON numbers holding milliseconds since the Unix epoch into local DateTime values; writing
 * is not supported.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Converters
{
    public class EpochLocalTimeConverter : DateTimeConverterBase
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException("JsonWriter not implemented for this converter");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives DateTime.MinValue rather than an error.
            if (reader.Value == null)
                return DateTime.MinValue;
            // For example, 1500 gives the UTC epoch plus 1.5 seconds, which is then converted to
            // the machine's local time zone.
            return _epoch.AddMilliseconds((long)reader.Value).ToLocalTime();
        }
    }
}
