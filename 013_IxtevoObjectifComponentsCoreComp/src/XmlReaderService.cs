/*
 * Reads typed attribute values from an XElement without throwing on absent or malformed data. Each
 * typed getter goes through GetStringAttributeValue and turns a parse failure into false or 0.
 */
using System;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon
{
    public static class XmlReaderService
    {
        public static string GetStringAttributeValue(XElement element, string attributeName)
        {
            var attribute = element.Attribute(attributeName);

            // A missing attribute and one holding only whitespace both give an empty string; any
            // other value is returned untrimmed.
            if (attribute == null || string.IsNullOrWhiteSpace(attribute.Value))
            {
                return string.Empty;
            }

            return attribute.Value;
        }

        public static bool GetBoolAttributeValue(XElement element, string attributeName)
        {
            var stringValue = GetStringAttributeValue(element, attributeName);

            // bool.TryParse accepts "True" or "false" in any letter case; an empty string or "1"
            // fails and gives false, the same result as an attribute set to false.
            if (!bool.TryParse(stringValue, out var boolValue))
            {
                return false;
            }

            return boolValue;
        }

        public static long GetLongAttributeValue(XElement element, string attributeName)
        {
            var stringValue = GetStringAttributeValue(element, attributeName);

            // A value outside the long range also fails to parse and gives 0.
            if (!long.TryParse(stringValue, out var longValue))
            {
                return 0;
            }

            return longValue;
        }

        public static int GetIntAttributeValue(XElement element, string attributeName)
        {
            var stringValue = GetStringAttributeValue(element, attributeName);

            if (!int.TryParse(stringValue, out var intValue))
            {
                return 0;
            }

            return intValue;
        }

        public static double GetDoubleAttributeValue(XElement element, string attributeName)
        {
            var stringValue = GetStringAttributeValue(element, attributeName);

            // Parsing uses the current culture, so the result for a value such as "1.5" depends on
            // the machine's number format.
            if (!double.TryParse(stringValue, out var doubleValue))
            {
                return 0;
            }

            return doubleValue;
        }
    }
}
