/*
 * Builds the row data for Word and Excel exports of a query grid. GetQueryInstanceReportData
 * switches the thread culture, the UI culture and the LocalizationManager culture to an export
 * culture when one is resolved. It then fills the master and detail column dictionaries and passes
 * them to GetRowData, restoring all three cultures in a finally block. GetRowData applies an
 * optional row filter with explicit orders, normalizes each kept row and its detail rows, and
 * returns them sorted by order. GetWordColumnInfos builds column infos recursively, sending
 * detail-grid sub-columns to the detail dictionary.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
	public class ExportQueryUtil
	{
		/// <summary>
		/// Gets the Word / Excel report data
		/// </summary>
		public static List<ReportRowData> GetQueryInstanceReportData(RiaSession session, QueryInstance queryInstance, QueryGridViewData grid, ExportGridViewData exportSettings, out Dictionary<string, ReportColumnInfo> masterColumns, out Dictionary<string, ReportColumnInfo> detailColumns)
		{
			masterColumns = new Dictionary<string, ReportColumnInfo>();
			detailColumns = new Dictionary<string, ReportColumnInfo>();
			// The cultures are captured before any change, so the finally block restores them even
			// when the export throws or no export culture is found.
			CultureInfo originalCulture = Thread.CurrentThread.CurrentCulture;
			CultureInfo originalUiCulture = Thread.CurrentThread.CurrentUICulture;
			CultureInfo originalLocalizationUICulture = LocalizationManager.Instance.CurrentCulture;
			try
			{
				CultureInfo exportCulture = ExportQueryCommon.GetCultureFromSettingsOrContextGeographicalRegion(session, queryInstance, exportSettings);
				// A null culture leaves the current cultures in place for the export.
				if (exportCulture != null)
				{
					Thread.CurrentThread.CurrentCulture = exportCulture;
					Thread.CurrentThread.CurrentUICulture = exportCulture;

					// Set LocalizationManager culture to match export culture.
					LocalizationManager.Instance.CurrentCulture = exportCulture;
				}

				Dictionary<string, ColumnViewData> columnsByKey = new Dictionary<string, ColumnViewData>();
				// The columnsByKey dictionary filled here is what GetRowData needs in order to
				// normalize each value.
				ExportQueryCommon.GetExcelColumnInfos(grid.Columns.Items, masterColumns, detailColumns, columnsByKey);
				return GetRowData(grid, masterColumns, detailColumns, columnsByKey, exportSettings);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = originalCulture;
				Thread.CurrentThread.CurrentUICulture = originalUiCulture;
				LocalizationManager.Instance.CurrentCulture = originalLocalizationUICulture;
			}
		}

		/// <summary>
		/// Passes straight through to ExportQueryCommon so that master and detail rows share one
		/// normalization path.
		/// </summary>
		internal static Dictionary<string, object> GetNormalizedData(Dictionary<string, object> data, Dictionary<string, ReportColumnInfo> columns, Dictionary<string, ColumnViewData> columnsByKey, ExportSettings exportSettings)
		{
			return ExportQueryCommon.GetNormalizedData(data, columns, columnsByKey, exportSettings);
		}

		/// <summary>
		/// Gets the Word / Excel report data
		/// </summary>
		public static List<ReportRowData> GetRowData(QueryGridViewData grid, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, Dictionary<string, ColumnViewData> columnsByKey, ExportGridViewData exportSettingsViewData = null)
		{
			// With no RowsInfo, every row is exported in grid order.
			bool exportAllRows = true;
			bool preserveOldRowOrder = true;
			Dictionary<string, long> rowIdToRowOrder = null;
			TimeZoneInfo timeZone = null;
			bool returnStronglyTypedValues = false;

			if (exportSettingsViewData != null)
			{
				if (!string.IsNullOrWhiteSpace(exportSettingsViewData.RowsInfo))
				{
					exportAllRows = false;
					preserveOldRowOrder = false;
					rowIdToRowOrder = new Dictionary<string, long>();
					// RowsInfo holds comma-separated "id|order" pairs. For example, "a|2,b|0"
					// exports only rows a and b, with b first. Entries without exactly one '|' are
					// ignored, and a repeated id keeps its first order.
					foreach (string rowIdRowOrder in exportSettingsViewData.RowsInfo.Split(new char[] { ',' }))
					{
						string[] rowIdRowOrderSplit = rowIdRowOrder.Split(new char[] { '|' });
						if (rowIdRowOrderSplit.Length == 2)
						{
							long parsedRowOrder = 0;
							if (!long.TryParse(rowIdRowOrderSplit[1], out parsedRowOrder))
							{
								// One unparsable order switches all kept rows to sequential
								// numbering by grid position (0, 1, 2…), while the id filter still
								// applies; the failing id is stored with order 0.
								preserveOldRowOrder = true;
							}
							if (!rowIdToRowOrder.ContainsKey(rowIdRowOrderSplit[0]))
							{
								rowIdToRowOrder.Add(rowIdRowOrderSplit[0], parsedRowOrder);
							}
						}
					}
				}

				// A missing or unknown time zone id falls back to the local time zone.
				timeZone = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(tzi => tzi.Id == exportSettingsViewData.TimeZoneId) ?? TimeZoneInfo.Local;

				returnStronglyTypedValues = exportSettingsViewData.ReturnStronglyTypedValues;
			}

			if (timeZone == null)
			{
				timeZone = TimeZoneInfo.Local;
			}

			var exportSettings = new ExportSettings(timeZone, returnStronglyTypedValues);
			// Keys are row orders, so Values come out sorted by order. Keys must be distinct,
			// because Add throws when two kept rows map to the same order.
			SortedList<long, ReportRowData> rowsData = new SortedList<long, ReportRowData>();
			int exportedRowsCount = default(int);

			// Go through rows
			foreach (RowViewData row in grid.Rows.Items)
			{
				// Whether to export specific row
				if (exportAllRows || rowIdToRowOrder.ContainsKey(row.EntityId.Id))
				{
					// Define row order in grid
					var rowOrder = preserveOldRowOrder ? exportedRowsCount : rowIdToRowOrder[row.EntityId.Id];

					// Add row values to the list
					var rowData = new ReportRowData { Data = GetNormalizedData(row.Values, masterColumns, columnsByKey, exportSettings) };
					rowsData.Add(rowOrder, rowData);

					// Detail grid
					if (row.DetailGridRows != null)
					{
						// DetailData stays null when the row has no detail rows collection.
						rowData.DetailData = new List<Dictionary<string, object>>();
						foreach (RowViewData innerRow in row.DetailGridRows.Items)
						{
							rowData.DetailData.Add(GetNormalizedData(innerRow.Values, detailColumns, columnsByKey, exportSettings));
						}
					}

					// Only exported rows are counted, so the fallback orders stay contiguous even
					// when rows are filtered out.
					++exportedRowsCount;
				}
			}

			return rowsData.Values.ToList();
		}

		/// <summary>
		/// Gets the report column infos for Word / Excel report
		/// </summary>
		internal static void GetWordColumnInfos(List<ColumnViewData> columns, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns)
		{
			foreach (var column in columns)
			{
				// The first column with a given key wins, and later duplicates are skipped.
				if (!masterColumns.ContainsKey(column.Key))
				{
					var report = new ReportColumnInfo
					{
						Key = column.Key,
						DisplayName = column.DisplayName,
						ColumnWidth = column.ColumnWidth,
						DefaultValue = column.DefaultValue,
						IsHidden = column.IsHidden
					};
					// A detail-grid column is never added to masterColumns; its sub-columns go to
					// detailColumns. The recursive call passes null for the detail dictionary, so
					// grids nested deeper are dropped.
					if (column.PropertyTypeKind == PropertyTypeKind.DetailGrid)
					{
						if (column.DetailGridColumns != null && detailColumns != null)
							GetWordColumnInfos(column.DetailGridColumns.Items, detailColumns, null);
					}
					else
					{
						masterColumns.Add(column.Key, report);
					}
				}
			}
		}
	}
}
