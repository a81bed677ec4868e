/*
 * Turns a caller-supplied variable dictionary into the ExportGridViewData used for a JSON query
 * export. InitExportSettings always asks for strongly typed values. It then reads the language,
 * time-zone id and time-zone offset through the Try helpers. Each helper returns false and leaves
 * its out value at a default when the key is missing or its value cannot be used. The language is
 * reduced to one of two fixed export cultures, or to null.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryDataServices
{
    /// <summary>
    /// Helper class for managing export settings when exporting a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance"/> as JSON.
    /// </summary>
    internal static class QueryInstanceExportSettingsManager
    {
        /// <summary>
        /// Keys looked up in the variables dictionary; matching follows whatever comparer that
        /// dictionary was built with.
        /// </summary>
        private const string LanguageSettingName = "Language";
        private const string TimeZoneIdSettingName = "TimeZoneId";
        private const string TimeZoneOffsetInMinutesSettingName = "TimeZoneOffsetInMinutes";
        /// <summary>
        /// Only these two cultures can ever be chosen; every other language yields a null culture
        /// string.
        /// </summary>
        private const string EnglishLanguageExportCulture = "en-US";
        private const string GermanLanguageExportCulture = "de-DE";

        internal static ExportGridViewData InitExportSettings(Dictionary<string, object> variables)
        {
            var exportSettings = new ExportGridViewData();
            exportSettings.ReturnStronglyTypedValues = true;

            // With no variables only ReturnStronglyTypedValues is set; the culture and time-zone
            // fields keep the values ExportGridViewData starts with.
            if (variables == null || variables.Count == 0)
            {
                return exportSettings;
            }

            // Assigned even when the result is null, that is when the language is missing, empty,
            // not a string or not supported.
            exportSettings.CultureString = GetLanguageCultureSettings(variables);

            string timeZoneId;
            if (TryGetStringSetting(variables, TimeZoneIdSettingName, out timeZoneId))
            {
                exportSettings.TimeZoneId = timeZoneId;
            }

            long timeZoneOffsetInMinutes;
            // Any value whose ToString parses as a long is accepted, so both the int 60 and the
            // string "-120" work, while "1.5" is ignored.
            if (TryGetLongSetting(variables, TimeZoneOffsetInMinutesSettingName, out timeZoneOffsetInMinutes))
            {
                exportSettings.TimeZoneOffsetInMinutes = timeZoneOffsetInMinutes;
            }

            return exportSettings;
        }

        private static string GetLanguageCultureSettings(Dictionary<string, object> variables)
        {
            string language;
            if (!TryGetStringSetting(variables, LanguageSettingName, out language))
            {
                return null;
            }

            // Lower-casing makes the match case-insensitive: "EN-gb" becomes "en-gb", starts with
            // "en-" and maps to en-US, whereas "english" passes neither test and gives null.
            language = language.ToLowerInvariant();

            if (language == "de" || language.StartsWith("de-"))
            {
                return GermanLanguageExportCulture;
            }

            if (language == "en" || language.StartsWith("en-"))
            {
                return EnglishLanguageExportCulture;
            }

            return null;
        }

        private static bool TryGetStringSetting(Dictionary<string, object> variables, string settingName, out string settingValue)
        {
            settingValue = null;

            object value;
            if (!variables.TryGetValue(settingName, out value))
            {
                return false;
            }

            // Only real strings pass; a boxed number or other object is rejected rather than
            // converted, and so is an empty string.
            var stringValue = value as string;
            if (stringValue == null || string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            settingValue = stringValue;
            return true;
        }

        private static bool TryGetLongSetting(Dictionary<string, object> variables, string settingName, out long settingValue)
        {
            settingValue = 0;

            object value;
            if (!variables.TryGetValue(settingName, out value))
            {
                return false;
            }

            long parsedValue;
            if (value == null || !long.TryParse(value.ToString(), out parsedValue))
            {
                return false;
            }

            settingValue = parsedValue;
            return true;
        }
        
        /// <summary>
        /// Accepts only a boxed bool; the string "true" returns false and leaves the out value
        /// false.
        /// </summary>
        private static bool TryGetBoolSetting(Dictionary<string, object> variables, string settingName, out bool settingValue)
        {
            settingValue = false;

            object value;
            bool parsedValue;
            if (variables.TryGetValue(settingName, out value) && value is bool)
            {
                parsedValue = (bool) value;
            }
            else
            {
                return false;
            }

            settingValue = parsedValue;
            return true;
        }
    }
}
