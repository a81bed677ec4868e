/*
 * Formats a row-count text from four bound values: a position, a count, a flag and a label. It
 * uses the same format as the record-less branch of the hierarchy-level converter, and its
 * Instance field is shared.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
	public class XamTreeGridTotalRowCountConverter : IMultiValueConverter
	{
		public static XamTreeGridTotalRowCountConverter Instance = new XamTreeGridTotalRowCountConverter();

		#region Implementation of IMultiValueConverter

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Count() != 4) return Binding.DoNothing;

			if (values[0] is int && values[1] is int &&
				values[2] is bool && values[3] is string)
			{
				var activeRecordPosition = (int)values[0];
				var rowCountInCurrentHierarchyLevel = (int)values[1];
				var hierarchyLevelIsCollapsed = (bool)values[2];
				var currentHierarchyLevelDisplayText = values[3] as string;

				if (currentHierarchyLevelDisplayText != null)
				{
					// For example, position 3, count 12 and label "Items" give "3/12 Items" when
					// the flag is true and "12 Items" when it is false.
					return hierarchyLevelIsCollapsed
							? $@"{activeRecordPosition}/{rowCountInCurrentHierarchyLevel} {currentHierarchyLevelDisplayText}"
							: $@"{rowCountInCurrentHierarchyLevel} {currentHierarchyLevelDisplayText}";
				}
			}
			// A wrong count or type, or a null label, returns Binding.DoNothing and leaves the
			// target unchanged.
			return Binding.DoNothing;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Implementation of IMultiValueConverter
	}
}
