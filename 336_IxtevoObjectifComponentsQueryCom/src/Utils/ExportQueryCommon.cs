/*
 * Helpers for exporting query results to reports and spreadsheets. Column definitions are turned
 * into report column descriptions keyed by column key. Those lookups then drive GetNormalizedData,
 * which turns raw row values into display or typed values. Culture helpers set the thread and
 * localization cultures that this formatting reads, and ThreadCultureInfo can snapshot and restore
 * both. GetConfiguration parses an XML task configuration into export options.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Dialect;
using NHibernate.Driver;
using Newtonsoft.Json;
using Entityenums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    public static class ExportQueryCommon
    {
        /// <summary>
        /// Fills the three caller-owned dictionaries in place. columnsByKey gets every column seen,
        /// at any nesting level. masterColumns gets a report description for each non-grid column.
        /// For a column key that appears more than once, the first occurrence wins in each
        /// dictionary.
        /// </summary>
        public static void GetExcelColumnInfos(List<ColumnViewData> columns,
            Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns,
            Dictionary<string, ColumnViewData> columnsByKey)
        {
            foreach (ColumnViewData c in columns)
            {
                if (!columnsByKey.ContainsKey(c.Key))
                {
                    columnsByKey.Add(c.Key, c);
                }

                if (!masterColumns.ContainsKey(c.Key))
                {
                    // Every description starts with the default cell style; the switch below sets
                    // the data type and, for date kinds, overrides the style.
                    ReportColumnInfo rci = new ReportColumnInfo()
                    {
                        Key = c.Key, DisplayName = c.DisplayName, ColumnWidth = c.ColumnWidth,
                        DefaultValue = c.DefaultValue, IsHidden = c.IsHidden,
                        CellStyleFormat = ReportCellStyleFormat.Default
                    };

                    switch (c.PropertyTypeKind)
                    {
                        // An Unknown kind marks a column that carries a detail grid. Its
                        // sub-columns go into detailColumns, and the recursion passes null as the
                        // detail target, so grids nested inside a detail grid are not expanded.
                        case PropertyTypeKind.Unknown:
                        {
                            if (c.DetailGridColumns != null && detailColumns != null)
                            {
                                GetExcelColumnInfos(c.DetailGridColumns.Items, detailColumns, null, columnsByKey);
                            }

                            // Skips the Add below, so a grid column never gets a description of
                            // its own.
                            continue;
                        }

                        case PropertyTypeKind.Boolean:
                        {
                            rci.Datatype = ReportCellDataType.Boolean;
                            break;
                        }

                        case PropertyTypeKind.DateTime:
                        {
                            rci.Datatype = ReportCellDataType.DateTime;
                            rci.CellStyleFormat = ReportCellStyleFormat.DateTime;
                            break;
                        }

                        case PropertyTypeKind.Date:
                        {
                            rci.Datatype = ReportCellDataType.DateTime;
                            // Date columns share the DateTime data type. Only the Date display
                            // format gets the date style; any other format is styled as a time
                            // span.
                            if (c.DateTimeFormat == Entityenums.DateTimeFormat.Date)
                            {
                                rci.CellStyleFormat = ReportCellStyleFormat.DateTime;
                            }
                            else
                            {
                                rci.CellStyleFormat = ReportCellStyleFormat.TimeSpan;
                            }

                            break;
                        }

                        case PropertyTypeKind.Double:
                        case PropertyTypeKind.Number:
                        case PropertyTypeKind.Float:
                        case PropertyTypeKind.Decimal:
                        {
                            rci.Datatype = ReportCellDataType.NumeralWithDecimal;
                            break;
                        }

                        // Unlike the other numeric kinds above, unsigned naturals are marked as
                        // whole numbers without decimals.
                        case PropertyTypeKind.UnsignedNatural:
                        {
                            rci.Datatype = ReportCellDataType.Numeral;
                            break;
                        }

                        case PropertyTypeKind.Enum:
                        {
                            // The enum type name and value map are copied so GetNormalizedData can
                            // later turn numeric values into localized names through
                            // LocalizeEnumValue.
                            rci.Datatype = ReportCellDataType.Text;
                            rci.EnumTypeName = c.EnumTypeName;
                            rci.EnumValues = c.EnumValues;
                            break;
                        }

                        case PropertyTypeKind.NumberWithUnit:
                        {
                            rci.Datatype = ReportCellDataType.MoneyAmount;
                            break;
                        }

                        case PropertyTypeKind.XHtml:
                        {
                            rci.Datatype = ReportCellDataType.RichText;
                            break;
                        }
                        case PropertyTypeKind.Picture:
                        {
                            rci.Datatype = ReportCellDataType.Image;
                            break;
                        }
                        case PropertyTypeKind.StateWithPosition:
                        {
                            rci.Datatype = ReportCellDataType.State;
                            break;
                        }
                        case PropertyTypeKind.Color:
                        {
                            rci.Datatype = ReportCellDataType.ColoredCategory;
                            break;
                        }
                        case PropertyTypeKind.StringList:
                        {
                            rci.Datatype = ReportCellDataType.Text;
                            break;
                        }
                        case PropertyTypeKind.Link:
                        {
                            rci.Datatype = ReportCellDataType.Hyperlink;
                            break;
                        }
                        // These assignment, task and initials kinds export as plain text. The
                        // values themselves are flattened to strings in GetNormalizedData.
                        case PropertyTypeKind.Task:
                        case PropertyTypeKind.SingleAssignment:
                        case PropertyTypeKind.MultiAssignment:
                        case PropertyTypeKind.TimeSlice:
                        case PropertyTypeKind.Initials:
                        case PropertyTypeKind.AssignedResourceInitials:
                        case PropertyTypeKind.AssignedResource:
                        {
                            rci.Datatype = ReportCellDataType.Text;
                            break;
                        }
                    }

                    // Kinds not listed in the switch still get a description, with no data type
                    // assigned.
                    masterColumns.Add(c.Key, rci);
                }
            }
        }

        /// <summary>
        /// Changes the calling thread's culture and the shared LocalizationManager culture
        /// together, which later number, bool and localization formatting depend on.
        /// ThreadCultureInfo snapshots the same two values. If no culture can be found, both stay
        /// unchanged.
        /// </summary>
        public static void SetCultureFromSettingsOrContextGeographicalRegion(RiaSession session, IElement query,
            ExportGridViewData exportSettings)
        {
            CultureInfo contextCulture = GetCultureFromSettingsOrContextGeographicalRegion(session, query, exportSettings);

            if (contextCulture == null)
            {
                return;
            }

            Thread.CurrentThread.CurrentCulture = contextCulture;
            LocalizationManager.Instance.CurrentCulture = contextCulture;
        }

        public static CultureInfo GetCultureFromSettingsOrContextGeographicalRegion(RiaSession session, IElement query, ExportGridViewData exportSettings)
        {
            var contextCultureString = default(string);
            
            // The culture comes from the export settings first. A missing, empty or whitespace
            // string falls back to the culture LanguageService reports for the session and query;
            // if that is also blank, null is returned.
            if (exportSettings != null)
            {
                contextCultureString = exportSettings.CultureString;
            }

            if (string.IsNullOrWhiteSpace(contextCultureString))
            {
                contextCultureString = LanguageService.GetContextCulture(session, query);
            }

            if (!string.IsNullOrWhiteSpace(contextCultureString))
            {
                // CultureInfo's constructor throws for a name it does not recognise, so an unknown
                // culture string ends in an exception rather than null.
                return new CultureInfo(contextCultureString);
            }

            return null;
        }

        /// <summary>
        /// Builds a new dictionary of the row values to export. A key is kept only if its value is
        /// non-null and it has a report column description, so null values and unknown keys are
        /// absent from the result. Special kinds are handled first using the column definition;
        /// anything left falls through to the general conversions at the end.
        /// </summary>
        public static Dictionary<string, object> GetNormalizedData(Dictionary<string, object> data,
            Dictionary<string, ReportColumnInfo> columns, Dictionary<string, ColumnViewData> columnsByKey,
            ExportSettings exportSettings)
        {
            Dictionary<string, object> normalizedData = new Dictionary<string, object>();
            foreach (string key in data.Keys)
            {
                object resultItem = data[key];

                if (resultItem != null && columns.TryGetValue(key, out ReportColumnInfo ci))
                {
                    if (columnsByKey.TryGetValue(key, out ColumnViewData cvd))
                    {
                        if (cvd.PropertyTypeKind == PropertyTypeKind.NumberWithUnit)
                        {
                            var enumTypeName = cvd.EnumTypeName;
                            if (resultItem is string enumDisplayText && !string.IsNullOrWhiteSpace(enumTypeName))
                            {
                                // A number-with-unit arrives as "<number> <unit>". Only text that
                                // splits on spaces into exactly two parts is reformatted; any
                                // other text falls through to the general handling below.
                                string[] splittedValue = enumDisplayText.Split(' ');
                                if (splittedValue.Length == 2)
                                {
                                    // The abbreviation resource is tried first, then the plain
                                    // unit resource. Both lookups ask for no placeholder and no
                                    // untranslated value, so an empty result means no translation
                                    // exists.
                                    var enumPattern = $"{enumTypeName}_{splittedValue[1]}_Abbreviation";
                                    var fallbackEnumPattern = $"{enumTypeName}_{splittedValue[1]}";
                                    var localizedValue =
                                        LocalizationManager.Instance.Localize(enumPattern, returnPlaceholder: false,
                                            returnUntranslatedValue: false, removeUnderscoreFromResource: false) as
                                            string;
                                    if (string.IsNullOrEmpty(localizedValue))
                                    {
                                        localizedValue = LocalizationManager.Instance.Localize(fallbackEnumPattern, returnPlaceholder: false,
                                            returnUntranslatedValue: false, removeUnderscoreFromResource: false) as string;
                                    }

                                    // If neither lookup finds a translation, nothing is added here
                                    // and the raw value goes through the general handling below.
                                    if (!string.IsNullOrEmpty(localizedValue))
                                    {
                                        if (double.TryParse(splittedValue[0], NumberStyles.Number,
                                            CultureInfo.InvariantCulture, out double value))
                                        {
                                            // The number is read with invariant rules and
                                            // rewritten with two decimals in the current thread
                                            // culture. Example: "12.5 Kg" under a German culture
                                            // yields "12,50" followed by the localized unit.
                                            splittedValue[0] = value.ToString("0.00", Thread.CurrentThread.CurrentCulture);
                                        }
                                        else if(long.TryParse(splittedValue[0], NumberStyles.Number,
                                                 CultureInfo.InvariantCulture, out long valueLong))
                                        {
                                            splittedValue[0] = valueLong.ToString(Thread.CurrentThread.CurrentCulture);
                                        }

                                        // A number that parses as neither type keeps its original
                                        // text; only the unit is replaced.
                                        normalizedData.Add(key, $"{splittedValue[0]} {localizedValue}");
                                        continue;
                                    }
                                }
                            }
                        }
                        else if (cvd.PropertyTypeKind == PropertyTypeKind.Boolean && resultItem is bool boolValue)
                        {
                            // Only actual bool values are converted; a Boolean column holding
                            // another type falls through to the general handling.
                            normalizedData.Add(key, GetBoolValue(boolValue, exportSettings));
                            continue;
                        }
                        else if ((cvd.PropertyTypeKind == PropertyTypeKind.Date ||
                                  cvd.PropertyTypeKind == PropertyTypeKind.DateTime) && cvd.IsUtc &&
                                 resultItem is DateTime dateTimeValue)
                        {
                            // Only columns flagged as UTC are shifted into the export's context
                            // time zone; other date values pass through unchanged.
                            normalizedData.Add(key, GetDateTimeValue(dateTimeValue, exportSettings));
                            continue;
                        }
                        else if (cvd.PropertyTypeKind == PropertyTypeKind.AssignedResourceInitials)
                        {
                            // Stored as JSON text. Non-blank text is deserialized, and the Initial
                            // of each entry is joined with ", ", so two entries with initials "AB"
                            // and "CD" give "AB, CD". Blank text is kept as it is.
                            var serializeData = resultItem?.ToString();
                            if (!string.IsNullOrWhiteSpace(serializeData))
                            {
                                var assignedResourcesInitialsProperty =
                                    JsonConvert.DeserializeObject<AssignedResourcesInitialsProperty>(
                                        resultItem.ToString());
                                string jTextkey = string.Join(", ",
                                    assignedResourcesInitialsProperty.Initials.Select(i => i.Initial));
                                normalizedData.Add(key, jTextkey);
                            }
                            else
                            {
                                normalizedData.Add(key, serializeData);
                            }   
                            continue;
                        }
                        else if (cvd.PropertyTypeKind == PropertyTypeKind.AssignedResource)
                        {
                            // Stored as JSON text. For non-blank text only the deserialized Names
                            // value is exported; blank text is kept as it is.
                            var serializeData = resultItem?.ToString();
                            if (!string.IsNullOrWhiteSpace(serializeData))
                            {
                                var assignedResourcesProperty =
                                    JsonConvert.DeserializeObject<AssignedResourcesProperty>(
                                        resultItem.ToString());
                                normalizedData.Add(key, assignedResourcesProperty.Names);
                            }
                            else
                            {
                                normalizedData.Add(key, serializeData);
                            }   
                            continue;
                        }
                    }

                    // State values become a report state with text and icon, and this check runs
                    // before the general ViewData branch. Other view data exports as its string
                    // form.
                    if (resultItem is StateWithPositionViewData nvd)
                    {
                        normalizedData.Add(key, new ReportStateData()
                        {
                            StateText = nvd.Name,
                            StateIcon = nvd.Icon
                        });
                    }
                    else if (resultItem is ViewData vd)
                    {
                        normalizedData.Add(key, vd.ToString());
                    }
                    else if (ci.EnumValues != null)
                    {
                        normalizedData.Add(key, LocalizeEnumValue(ci.EnumValues, ci.EnumTypeName, resultItem));
                    }
                    else
                    {
                        normalizedData.Add(key, resultItem);
                    }
                }
            }

            return normalizedData;
        }

        /// <summary>
        /// Turns a numeric enum value into display text. Only long and int values are looked up,
        /// and any other type is returned unchanged. The mapped name is localized as
        /// "&lt;enumTypeName&gt;_&lt;name&gt;", falling back to the bare name. Example: int 2 with
        /// map {2: "Open"} and type "Status" looks up "Status_Open"; without a translation it
        /// returns "Open". A number missing from the map is returned as the original value.
        /// </summary>
        private static object LocalizeEnumValue(Dictionary<long, string> enumValues, string enumTypeName, object value)
        {
            long? lValue = null;
            if (value is long v)
            {
                lValue = v;
            }
            else if (value is int iValue)
            {
                lValue = iValue;
            }

            if (lValue != null && enumValues.TryGetValue(lValue.Value, out string localizedValue))
            {
                if(!string.IsNullOrEmpty(enumTypeName))
                {
                    var enumKey = $"{enumTypeName}_{localizedValue}";
                    var localized = LocalizationManager.Instance.LocalizeString(localizationKey: enumKey, returnPlaceholder: false,
                        returnUntranslatedValue: false, removeUnderscoreFromResource: false);

                    if (!string.IsNullOrEmpty(localized))
                    {
                        return localized;
                    }
                }
                
                return localizedValue;
            }

           
            return value;
        }

        /// <summary>
        /// Reads export options from an XML task configuration string. Every out value is first
        /// given a default: maxColumnWidth 150, the colors null and the strings empty or null.
        /// Sections that are missing keep these defaults. The result is true only when the XML
        /// parses, its root is ObjectifTaskConfiguration, and both Format and Path end up
        /// non-empty.
        /// </summary>
        public static bool GetConfiguration(string configurationString, out string format, out string path, out bool overrideOutputFile, out int maxColumnWidth, out bool ignoreRTF,
            out string csvSeperator, out Color? masterBackColor, out Color? masterForeColor, out Color? detailBackColor, out Color? detailForeColor, bool isHierarchicalConfig)
        {
            // defaults
            overrideOutputFile = false;
            format = string.Empty;
            path = string.Empty;
            maxColumnWidth = 150;
            ignoreRTF = false;
            csvSeperator = null;
            masterBackColor = null;
            masterForeColor = null;
            detailBackColor = null;
            detailForeColor = null;

            try
            {
                System.Xml.Linq.XDocument configuration = null;
                try
                {
                    // The reader is given no XmlResolver, so external resources referenced by the
                    // document are not resolved. Text that is not well-formed XML returns false.
                    configuration = System.Xml.Linq.XDocument.Load(new System.Xml.XmlTextReader(new StringReader(configurationString)) { XmlResolver = null });
                }
                catch (Exception)
                {
                    return false;
                }
                
                if (configuration.Root == null || configuration.Root.Name != "ObjectifTaskConfiguration")
                {
                    return false;
                }

                var configExport = configuration.Root.Element("Export");
                if (configExport != null)
                {
                    // Each attribute value replaces its default whenever the Export element
                    // exists. The value used for a missing attribute depends on XmlReaderService.
                    format = XmlReaderService.GetStringAttributeValue(configExport, "Format");
                    path = XmlReaderService.GetStringAttributeValue(configExport, "Path");
                    overrideOutputFile = XmlReaderService.GetBoolAttributeValue(configExport, "OverrideOutputFile");
                    csvSeperator = XmlReaderService.GetStringAttributeValue(configExport, "CsvSeperator");
                }

                var configCommon = configuration.Root.Element("CommonSettings");
                if (configCommon != null)
                {
                    // If CommonSettings exists, its value replaces the default width of 150, even
                    // when the attribute is missing.
                    maxColumnWidth = XmlReaderService.GetIntAttributeValue(configCommon, "MaxColumnWidthForExcel");
                    ignoreRTF = XmlReaderService.GetBoolAttributeValue(configCommon, "IgnoreRTF");
                }

                var configPdfColors = configuration.Root.Element("ColorSettings");
                // Colors are read only when the ColorSettings element exists and its Active
                // attribute is true.
                if ((configPdfColors != null) && XmlReaderService.GetBoolAttributeValue(configPdfColors, "Active"))
                {
                    // A color that cannot be converted stops the remaining conversions, and the
                    // exception is swallowed. Colors assigned before the failure keep their
                    // values, the rest stay null, and the method still goes on to its result
                    // check.
                    try
                    {
                        // A hierarchical configuration reads only the header pair into the master
                        // colors, so the detail colors stay null. Otherwise four separate master
                        // and detail colors are read.
                        if (isHierarchicalConfig)
                        {
                            masterBackColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "HeaderBackColor"));
                            masterForeColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "HeaderForeColor"));
                        }
                        else
                        {
                            masterBackColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "MasterHeaderBackColor"));
                            masterForeColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "MasterHeaderForeColor"));
                            detailBackColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "DetailHeaderBackColor"));
                            detailForeColor = (Color)new ColorConverter().ConvertFromString(XmlReaderService.GetStringAttributeValue(configPdfColors, "DetailHeaderForeColor"));
                        }
                    }
                    catch
                    {
                    }
                }
                
                return !string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(path);
            }
            catch (Exception)
            {
                // Any other exception also returns false. Out values set before the failure are
                // left as they were.
                return false;
            }
        }

        /// <summary>
        /// With strongly typed values requested, the bool is returned unchanged. Otherwise it
        /// becomes a word chosen by the thread culture: any culture name starting with "de", such
        /// as de-DE or de-CH, gets the German words, and every other culture gets the English ones.
        /// </summary>
        private static object GetBoolValue(bool boolValue, ExportSettings exportSettings)
        {
            if (exportSettings.ReturnStronglyTypedValues)
            {
                return boolValue;
            }

            bool isForTranslationMandatory = System.Threading.Thread.CurrentThread.CurrentCulture.Name.StartsWith("de");
            if (boolValue)
            {
                
                if (!isForTranslationMandatory)
                {
                    return "yes";
                }

                return "ja";
            }

            if (!isForTranslationMandatory)
            {
                return "no";
            }

            return "nein";
        }

        private static DateTime GetDateTimeValue(DateTime dateTime,
            ExportSettings exportSettings)
        {
            // Delegates the shift from UTC to ConvertUtcTimeToLocalTime, passing the export's
            // context time zone.
            return dateTime.ConvertUtcTimeToLocalTime(exportSettings.ContextTimeZone);
        }
    }

    /// <summary>
    /// Snapshots the thread culture and the LocalizationManager culture when constructed, so
    /// RestoreCultureInfo can later put both back after
    /// SetCultureFromSettingsOrContextGeographicalRegion has changed them.
    /// </summary>
    internal class ThreadCultureInfo
    {
        public ThreadCultureInfo()
        {
            this.ServerCultureInfo = Thread.CurrentThread.CurrentCulture;
            this.LocalizationManagerCultureInfo = LocalizationManager.Instance.CurrentCulture;
        }

        public CultureInfo ServerCultureInfo { get; }

        public CultureInfo ServerUiCultureInfo { get; }

        public CultureInfo LocalizationManagerCultureInfo { get; }

        /// <summary>
        /// Restores the two values captured by the constructor, in the same pairing in which the
        /// set method writes them.
        /// </summary>
        public void RestoreCultureInfo()
        {
            Thread.CurrentThread.CurrentCulture = this.ServerCultureInfo;
            LocalizationManager.Instance.CurrentCulture = this.LocalizationManagerCultureInfo;
        }
    }

    /// <summary>
    /// Immutable options read by GetNormalizedData: the time zone used for UTC date columns, and
    /// whether booleans stay typed instead of becoming words.
    /// </summary>
    public class ExportSettings
    {
        public ExportSettings(TimeZoneInfo contextTimeZone, bool returnStronglyTypedValues)
        {
            ContextTimeZone = contextTimeZone;
            ReturnStronglyTypedValues = returnStronglyTypedValues;
        }

        public TimeZoneInfo ContextTimeZone { get; }

        public bool ReturnStronglyTypedValues { get; }
    }
}
