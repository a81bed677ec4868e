/*
 * Maps a designer properties item to a WPF Visibility, showing the element only for items whose
 * relationship property direction is TargetProperty. It works one way only, and a shared Instance
 * is exposed for XAML.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class BindingSourceNameToVisibilityConverter : IValueConverter
	{
		#region IValueConverter Implementation

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Anything that is not a FormDesignerPropertiesItemViewModel, including null,
			// collapses the element just as a non-target direction does.
			if (!(value is FormDesignerPropertiesItemViewModel formDesignerProp) ||
				formDesignerProp.RelationshipPropertyDirection != RelationshipPropertyDirectionKind.TargetProperty)
			{
				return Visibility.Collapsed;
			}

			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region Static Members

		public static BindingSourceNameToVisibilityConverter Instance = new BindingSourceNameToVisibilityConverter();

		#endregion
	}
}
