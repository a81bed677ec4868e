/*
 * Gives the Grid.Row for a control inside a panel. In a vertical panel this is its index from the
 * second value, and otherwise it is row 0, which mirrors GridColumnConverter for the other
 * orientation.
 */
using System;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class GridRowConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values.Length != 2)
			{
				return Binding.DoNothing;
			}

			FormControlViewModel formControlViewModel = values[0] as FormControlViewModel;
			if (formControlViewModel == null)
			{
				return Binding.DoNothing;
			}

			// A parent other than FormControlPanelViewModel, a non-int index or a negative index
			// all return Binding.DoNothing.
			FormControlPanelViewModel formControlPanelViewModel = formControlViewModel.ParentViewModel as FormControlPanelViewModel;
			if (formControlPanelViewModel == null)
			{
				return Binding.DoNothing;
			}
			if (!(values[1] is int))
			{
				return Binding.DoNothing;
			}

			int controlIndex = (int)values[1];

			if (controlIndex < 0)
			{
				return Binding.DoNothing;
			}

			// For example, index 3 in a vertical panel gives row 3, while in a horizontal panel
			// all controls stay on row 0.
			if (formControlPanelViewModel.Orientation == OrientationKind.Vertical)
			{
				return controlIndex;
			}

			return 0;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		public static GridRowConverter Instance = new GridRowConverter();

		#endregion
	}
}
