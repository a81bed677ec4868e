/*
 * Yields a shared-size group name for a label placed beside or above its field. The first value, a
 * string, is returned as the group name only when the second value is a VisibilityKind other than
 * Collapsed and the parameter is LabelLocationKind Left or Top.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class LabelLocationKindToSharedSizeGroupConverter : IMultiValueConverter
	{
		public static LabelLocationKindToSharedSizeGroupConverter Instance = new LabelLocationKindToSharedSizeGroupConverter();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Count() != 2) return Binding.DoNothing;

			var isChildOfPanelStringObj = values[0] as string;
			if (isChildOfPanelStringObj == null) return Binding.DoNothing;

			if (!(values[1] is VisibilityKind))
				return Binding.DoNothing;

			var visibilityKindValue = (VisibilityKind)values[1];
			// A collapsed label gets no group name, and neither does a label at any other
			// location.
			if (visibilityKindValue == VisibilityKind.Collapsed) return Binding.DoNothing;

			if (parameter.Equals(LabelLocationKind.Left) || parameter.Equals(LabelLocationKind.Top))
				return isChildOfPanelStringObj;

			return Binding.DoNothing;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
