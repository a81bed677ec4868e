/*
 * A typed configuration value. Each Process method sets PropertyType and fills one value member
 * from configurationValue, and falls back to defaultValue when that text is missing, unparsable or
 * not allowed. The other value members are left unchanged, so use one Process call per instance.
 * ProcessDateTimeProperty never reads configurationValue.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import
{
    public class ConfigurationProperty : ConfigurationItem
    {
        #region Constructors

        #region Public

        public ConfigurationProperty()
        {
            AvailableEnumValues = new List<string>();
        }

        #endregion

        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// Starts empty. Only ProcessEnumProperty fills it.
        /// </summary>
        public IList<string> AvailableEnumValues { get; private set; }

        public LargeTextFormat LargeTextFormat { get; set; }

        public string Name { get; set; }

        public PropertyTypeType PropertyType { get; set; }

        public bool? ValueAsBool { get; set; }

        public DateTime? ValueAsDateTime { get; set; }

        public double? ValueAsDouble { get; set; }

        public long? ValueAsLong { get; set; }

        public string ValueAsText { get; set; }

        #endregion

        #endregion

        #region Methods

        #region Public

        public void ProcessStringProperty(string defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_STRINGPROPERTY;
            // Only null or empty text falls back to defaultValue. A whitespace-only string is kept
            // as it is.
            ValueAsText = !string.IsNullOrEmpty(configurationValue) ? configurationValue : defaultValue;
        }

        public void ProcessLargeStringProperty(string defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_LARGESTRINGPROPERTY;
            // Also resets LargeTextFormat to Undefined on every call.
            LargeTextFormat = LargeTextFormat.Undefined;
            ValueAsText = !string.IsNullOrEmpty(configurationValue) ? configurationValue : defaultValue;
        }

        public void ProcessLinkProperty(string defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_LINKPROPERTY;
            ValueAsText = !string.IsNullOrEmpty(configurationValue) ? configurationValue : defaultValue;
        }

        public void ProcessBoolProperty(bool? defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_BOOLEANPROPERTY;

            // Only "true" or "false" are accepted, ignoring case. For example, "TRUE" gives true,
            // while "1", "yes" or null give defaultValue.
            if(!string.IsNullOrEmpty(configurationValue))
            {
                if(string.Equals("true", configurationValue, StringComparison.OrdinalIgnoreCase))
                {
                    ValueAsBool = true;
                    return;
                }

                if(string.Equals("false", configurationValue, StringComparison.OrdinalIgnoreCase))
                {
                    ValueAsBool = false;
                    return;
                }
            }

            ValueAsBool = defaultValue;
        }

        public void ProcessLongProperty(long? defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_NUMERICPROPERTY;
            long longValue;
            // TryParse uses the current culture and integer style. Null, "12.5" or a value beyond
            // the long range fail and give defaultValue. " 42 " gives 42.
            ValueAsLong = long.TryParse(configurationValue, out longValue) ? longValue : defaultValue;
        }

        public void ProcessDoubleProperty(double? defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_DOUBLEPROPERTY;
            try
            {
                // XmlConvert parses culture-invariantly, so "1.5" gives 1.5 and "1,5" throws. Null
                // also throws. The catch turns every such failure into defaultValue. XML forms
                // such as "INF" and "NaN" are accepted.
                ValueAsDouble = XmlConvert.ToDouble(configurationValue);
            }
            catch
            {
                ValueAsDouble = defaultValue;
            }
        }

        public void ProcessDateTimeProperty(DateTime? defaultValue, bool isDateTime, string configurationValue)
        {
            PropertyType = isDateTime ? PropertyTypeType.PTT_DATETIMEPROPERTY : PropertyTypeType.PTT_DATEPROPERTY;
            // The date always comes from defaultValue. isDateTime only chooses between the
            // date-and-time type and the date-only type.
            ValueAsDateTime = defaultValue;
        }

        public void ProcessEnumProperty(IList<string> values, string defaultValue, string configurationValue)
        {
            PropertyType = PropertyTypeType.PTT_ENUMPROPERTY;
            // values must not be null. Contains is an exact match, so with values ["Low","High"]
            // the text "high" falls back to defaultValue. defaultValue itself is not checked
            // against values.
            ValueAsText = !string.IsNullOrEmpty(configurationValue) && values.Contains(configurationValue) ? configurationValue : defaultValue;
            // Values are appended, not replaced, so a second call lists each value twice.
            foreach(var value in values)
            {
                AvailableEnumValues.Add(value);
            }
        }

        #endregion

        #endregion
    }
}
