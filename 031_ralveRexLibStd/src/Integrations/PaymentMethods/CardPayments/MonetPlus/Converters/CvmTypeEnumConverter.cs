/*
 * Reads CvmType enum values from JSON strings through the base StringEnumConverter, and falls back
 * to CvmType.Unknown instead of failing deserialization when the text matches no member.
 */
using System;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reflection;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Converters
{
    public class CvmTypeEnumConverter : StringEnumConverter
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException e)
            {
                // The base converter throws JsonSerializationException for text it cannot map;
                // logging a warning and returning Unknown keeps the surrounding object readable.
                log.Warn("Unknown CvmTypeList value!! Defaulting to [Unknown]", e);
                return CvmType.Unknown;
            }
            catch(Exception e)
            {
                throw e;
            }
        }
    }
}
