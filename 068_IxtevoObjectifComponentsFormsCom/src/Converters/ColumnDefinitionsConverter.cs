/*
 * Rebuilds a grid's column definitions from a panel's orientation and its child controls. A
 * horizontal layout gets one column per control, and any other orientation gets a single star
 * column. The binding must pass exactly five values, of which only the first three are read: the
 * ColumnDefinitionCollection, the OrientationKind and the read-only control collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class ColumnDefinitionsConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any other count, or a wrong type in one of the first three slots, leaves the target
			// untouched via Binding.DoNothing.
			if (values.Length != 5)
			{
				return Binding.DoNothing;
			}

			ColumnDefinitionCollection colDefColl = values[0] as ColumnDefinitionCollection;

			if (colDefColl == null)
			{
				return Binding.DoNothing;
			}

			if (!(values[1] is OrientationKind))
			{
				return Binding.DoNothing;
			}
			OrientationKind orientation = (OrientationKind)values[1];

			ReadOnlyObservableCollection<FormControlViewModel> controlCollection = values[2] as ReadOnlyObservableCollection<FormControlViewModel>;
			if (controlCollection == null)
			{
				return Binding.DoNothing;
			}

			// The collection passed in is cleared, refilled in place and returned as the same
			// instance. With an empty control list in horizontal mode it ends up with no columns.
			colDefColl.Clear();
			if (orientation == OrientationKind.Horizontal)
			{
				foreach (FormControlViewModel control in controlCollection)
				{
					// Each control adds a width of 1 star when its HorizontalSizing is Star, and
					// Auto otherwise; for example, controls sized Star, Auto, Star give 1*, Auto,
					// 1*.
					colDefColl.Add(new ColumnDefinition() { Width = new GridLength(1, control.HorizontalSizing == CellSizingKind.Star ? GridUnitType.Star : GridUnitType.Auto) });
				}
			}
			else
			{
				colDefColl.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			}

			return colDefColl;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		public static ColumnDefinitionsConverter Instance = new ColumnDefinitionsConverter();

		#endregion
	}
}
