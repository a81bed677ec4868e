/*
 * Builds a row-count text for one level of a tree grid from five bound values: an optional clicked
 * DataRecord, a position, a count, a flag and a label. Without a record it formats the given
 * position and count. With a record it counts that record's sibling DataRecords in its parent
 * collection instead. The shared Instance field lets bindings use one converter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
	public class XamTreeGridActiveRecordToRowCountInHierarchyLevelConverter : IMultiValueConverter
	{
		public static XamTreeGridActiveRecordToRowCountInHierarchyLevelConverter Instance = new XamTreeGridActiveRecordToRowCountInHierarchyLevelConverter();

		#region Implementation of IMultiValueConverter

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other input count, a wrongly typed value or a null label returns
			// Binding.DoNothing, so the target keeps its current text.
			if (values.Count() != 5) return Binding.DoNothing;

			var clickedRecord = values[0] as DataRecord;
			if (values[1] is int && values[2] is int &&
				values[3] is bool && values[4] is string)
			{
				var activeRecordPosition = (int)values[1];
				var rowCountInCurrentHierarchyLevel = (int)values[2];
				var hierarchyLevelIsCollapsed = (bool)values[3];
				var currentHierarchyLevelDisplayText = values[4] as string;

				if (currentHierarchyLevelDisplayText != null)
				{
					if (clickedRecord == null)
					{
						return hierarchyLevelIsCollapsed
							? $@"{activeRecordPosition}/{rowCountInCurrentHierarchyLevel} {currentHierarchyLevelDisplayText}"
							: $@"{rowCountInCurrentHierarchyLevel} {currentHierarchyLevelDisplayText}";
					}

					// A null IsFilteredOut counts as not filtered out, because GetValueOrDefault
					// gives false. For example, with 10 siblings, 3 filtered out, the flag true
					// and label "Rows", the result is "7/10 Rows", and with the flag false it is
					// "10 Rows".
					var recordsLocatedOnCurrentHierarchyLevel = clickedRecord.ParentCollection.OfType<DataRecord>().ToList();
					return hierarchyLevelIsCollapsed
						? $@"{recordsLocatedOnCurrentHierarchyLevel.Count(record => !record.IsFilteredOut.GetValueOrDefault())}/{recordsLocatedOnCurrentHierarchyLevel.Count} {currentHierarchyLevelDisplayText}"
						: $@"{recordsLocatedOnCurrentHierarchyLevel.Count} {currentHierarchyLevelDisplayText}";
				}
			}
			return Binding.DoNothing;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Implementation of IMultiValueConverter
	}
}
