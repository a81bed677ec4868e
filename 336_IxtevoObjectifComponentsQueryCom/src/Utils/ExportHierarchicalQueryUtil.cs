using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    /// <summary>
    /// Turns hierarchical query grid rows into report rows for export, sorted at every level by the
    /// grid's sort columns.
    /// </summary>
    public class ExportHierarchicalQueryUtil
    {
        /// <summary>
        /// Converts rows retrieved from the backend to row data which can be passed to the report generator
        /// </summary>
        public static List<HierarchicalReportRowData> GetRowData(HierarchicalQueryGridViewData hierarchicalGrid, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ColumnViewData> columnsByKey, ExportGridViewData exportSettingsViewData)
        {
            // Never assigned here, so null is passed down through the recursion.
            Dictionary<string, long> settings = null;
            TimeZoneInfo timeZoneInfo = null;
            if (exportSettingsViewData != null)
                timeZoneInfo = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(tzi => tzi.Id == exportSettingsViewData.TimeZoneId) ?? TimeZoneInfo.Local;
            else
                timeZoneInfo = TimeZoneInfo.Local;

            var exportSettings = new ExportSettings(timeZoneInfo, false);
            List<HierarchicalReportRowData> reportRows = GetRowDataWithChildrenData(hierarchicalGrid.Rows.Items, masterColumns, columnsByKey, settings, exportSettings);

            // Only take columns into account which are sortable.
            List<ColumnViewData> columnsToSort = columnsByKey.Values.Where(c => c.SortIndex.HasValue).OrderBy(c => c.SortIndex).ToList();
            return SortRowsData(reportRows, columnsToSort);
        }

        /// <summary>
        /// Sorts one level, then recurses into each row's children with the same columns, so
        /// siblings are ordered but rows never move between parents.
        /// </summary>
        private static List<HierarchicalReportRowData> SortRowsData(List<HierarchicalReportRowData> rowData, List<ColumnViewData> columnsToSort)
        {
            // Returns the same list instance when there is nothing to sort.
            if (rowData.Count == 0 || columnsToSort.Count == 0) return rowData;

            // Loop over all the columns which should be sorted and add then to the ordering. The sorting is done in order without resorting.
            IOrderedEnumerable<HierarchicalReportRowData> sortedData = null;
            foreach (ColumnViewData columnToSort in columnsToSort)
            {
                if (sortedData == null)
                {
                    // This is the first time sorted is called, so OrderBy must be called first.
                    if (columnToSort.SortOrder == SortOrderKind.ASCENDING)
                    {
                        sortedData = rowData.OrderBy(r => GetComparableData(r, columnToSort));
                    }
                    else
                    {
                        sortedData = rowData.OrderByDescending(r => GetComparableData(r, columnToSort));
                    }
                }
                else
                {
                    // As it is the second or later check subsequent is called.
                    if (columnToSort.SortOrder == SortOrderKind.ASCENDING)
                    {
                        // ThenBy keeps the earlier ordering and only breaks ties; a new OrderBy
                        // would discard it.
                        sortedData = sortedData.ThenBy(r => GetComparableData(r, columnToSort));
                    }
                    else
                    {
                        sortedData = sortedData.ThenByDescending(r => GetComparableData(r, columnToSort));
                    }
                }
            }
            List<HierarchicalReportRowData> ordered = sortedData.ToList();
            foreach (HierarchicalReportRowData rowDatum in ordered)
            {
                // Sorting is applied after the parent level is materialized, replacing each row's
                // child list.
                rowDatum.ChildRows = SortRowsData(rowDatum.ChildRows, columnsToSort);
            }
            return ordered;
        }

        /// <summary>
        /// Returns a sort key for a cell: number for numeric kinds, bool for Bool, state text for
        /// state cells, otherwise the raw value. Missing cells give null.
        /// </summary>
        private static object GetComparableData(HierarchicalReportRowData rowData, ColumnViewData columnViewData)
        {
            PropertyTypeKind propertyTypeKind = columnViewData.PropertyTypeKind;
            if (!rowData.Data.TryGetValue(columnViewData.Key, out object fieldData)) return null;
            string valueAsString = fieldData.ToString();
            switch (propertyTypeKind)
            {
                case PropertyTypeKind.Number:
                case PropertyTypeKind.Double:
                case PropertyTypeKind.PercentageAsNumber:
                case PropertyTypeKind.Currency:
                case PropertyTypeKind.NumberWithUnit:
                case PropertyTypeKind.Duration:
                    // The normalized value may carry a unit after a space, so only the part before the space
                    // is parsed as a number, with the decimal comma replaced by a point.
                    string[] numericalValue = valueAsString.Split(' ');
                    // For example "1,5 h" gives "1.5" and is compared as 1.5; "12 d" gives 12.
                    string cleaned = numericalValue.FirstOrDefault()?.Replace(",", ".");
                    if (cleaned == null) break;
                    // Text with a point is parsed as double and whole numbers as long, both returned as double;
                    // values that parse as neither fall through to the raw cell value.
                    if (cleaned.Contains(".") && double.TryParse(cleaned, NumberStyles.Float, CultureInfo.InvariantCulture, out double doubleValue)) return doubleValue;
                    if (long.TryParse(cleaned, out long longValue)) return (double)longValue;
                    break;
                case PropertyTypeKind.Boolean:
                    // Matches only the exact lower-case "ja" or "yes"; any other text counts as
                    // false.
                    return valueAsString == "ja" || valueAsString == "yes";
            }
            // Keys of different runtime types in one column, such as long and string, cannot be
            // compared with each other by the default comparer.
            return fieldData is ReportStateData reportState ? reportState.StateText : fieldData;
        }

        private static List<HierarchicalReportRowData> GetRowDataWithChildrenData(List<HierarchicalQueryRowViewData> rows, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ColumnViewData> columnsByKey, Dictionary<string, long> settings, ExportSettings exportSettings)
        {
            var reportRows = new List<HierarchicalReportRowData>();
            foreach (HierarchicalQueryRowViewData rowViewData in rows)
            {
                var reportRow = new HierarchicalReportRowData()
                {
                    Data = GetNormalizedData(rowViewData.CellValues, masterColumns, columnsByKey, exportSettings),
                    ChildRows = GetRowDataWithChildrenData(rowViewData.Rows.Items, masterColumns, columnsByKey, settings, exportSettings) // Recursive
                };
                // The background colour is copied only when the grid row has one; otherwise the
                // report row keeps its default.
                if (rowViewData.Color != null) reportRow.BackgroundColor = rowViewData.Color.Value;
                reportRows.Add(reportRow);
            }
            return reportRows;
        }

        internal static Dictionary<string, object> GetNormalizedData(ViewDataCollection<CellValueViewData> cellData, Dictionary<string, ReportColumnInfo> columns, Dictionary<string, ColumnViewData> columnsByKey, ExportSettings exportSettings)
        {
            // ToDictionary throws on duplicate column keys, so each cell in a row must have a
            // distinct ColumnKey.
            return ExportQueryCommon.GetNormalizedData(cellData.Items.ToDictionary(cell => cell.ColumnKey, cell => cell.CellValue), columns, columnsByKey, exportSettings);
        }
    }
}
