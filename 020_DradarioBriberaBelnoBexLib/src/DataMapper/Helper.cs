/*
 * Static readers that pull typed values from optional XML nodes and attributes for all the
 * mappers. Each takes a node that may be null plus a default. It returns that default when the
 * node or attribute is absent or its text cannot be converted, so callers can pass lookup results
 * straight in without checks.
 */
namespace Dradario.Bribera.BelnoBexLib.DataMapper
{
    using System.Xml;
    using System.Globalization;
    using DataModel;

    public class Helper
    {
        public static string GetStringAttribute(XmlNode node, string attributeName, string defaultValue = "")
        {
            if (node == null || node.Attributes[attributeName] == null)
            {
                return defaultValue;
            }
            return node.Attributes[attributeName].Value;
        }

        public static System.DateTime GetDateTimeAttribute(XmlNode node, string attributeName, System.DateTime defaultValue)
        {
            if (node == null || node.Attributes[attributeName] == null)
            {
                return defaultValue;
            }
            var value = node.Attributes[attributeName].Value;
            try
            {
                // XmlConvert.ToDateTime expects XML Schema dateTime text; any other format throws,
                // and the catch below turns that into the default.
                return XmlConvert.ToDateTime(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static string GetStringValue(XmlNode node, string defaultValue = "")
        {
            if (node == null)
            {
                return defaultValue;
            }
            return node.InnerText;
        }

        public static decimal GetDecimalValue(XmlNode node, decimal defaultValue = 0)
        {
            if (node == null)
            {
                return defaultValue;
            }
            var strValue = node.InnerText;
			decimal value = 0;
            try
            {
                // Invariant culture makes '.' the decimal point whatever the machine settings are.
                // A comma is read as a thousands separator, so '1,250.00' gives 1250. Overflow or
                // non-numeric text throws and yields the default.
                value = decimal.Parse(strValue, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
            return value;
        }

        public static decimal GetDecimalAttribute(XmlNode node, string attributeName, decimal defaultValue = 0)
        {
            if (node == null || node.Attributes[attributeName] == null)
            {
                return defaultValue;
            }
            // Same parsing rules as GetDecimalValue, applied to the attribute text.
            var strValue = node.Attributes[attributeName].Value;
            decimal value = 0;
            try
            {
                value = decimal.Parse(strValue, CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
            return value;
        }

        public static int GetIntValue(XmlNode node, int defaultValue = 0)
        {
            if (node == null)
            {
                return defaultValue;
            }
            var strValue = node.InnerText;
            int value = 0;
            // TryParse fails on decimals or overflow, for example '12.5' or '3000000000', and both
            // give the default.
            if (!int.TryParse(strValue, out value))
            {
                value = defaultValue;
            }
            return value;
        }


        public static int GetIntAttribute(XmlNode node, string attributeName, int defaultValue = 0)
        {
            if (node == null || node.Attributes[attributeName] == null)
            {
                return defaultValue;
            }
            // Same rules as GetIntValue, applied to the attribute text.
            var strValue = node.Attributes[attributeName].Value;
            int value = 0;
            if (!int.TryParse(strValue, out value))
            {
                value = defaultValue;
            }
            return value;
        }
    }
}
