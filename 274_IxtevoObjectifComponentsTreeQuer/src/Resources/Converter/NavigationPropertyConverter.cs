/*
 * Multi-value converter that looks up a localized property name in a bindable collection of path
 * and property view model pairs. Because it derives from Freezable, NavigationPropertyNames can
 * itself be bound in XAML. CreateInstanceCore supplies the fresh instance that Freezable needs for
 * cloning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter
{
	public class NavigationPropertyConverter : Freezable, IMultiValueConverter
	{
		public static readonly DependencyProperty NavigationPropertyNamesProperty =
			DependencyProperty.Register("NavigationPropertyNames", typeof(IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>>), typeof(NavigationPropertyConverter),
				new UIPropertyMetadata(null));

		public IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> NavigationPropertyNames
		{
			get { return (IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>>)GetValue(NavigationPropertyNamesProperty); }
			set { SetValue(NavigationPropertyNamesProperty, value); }
		}

		#region Implementation of IMultiValueConverter

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Exactly three values are required, though only the first two, a path and a property
			// name, are read; any other count yields an empty string.
			if (values == null || values.Length != 3)
				return string.Empty;

			if (!(values[0] is string) || !(values[1] is string))
				return string.Empty;

			var path = values[0] as string;
			var property = values[1] as string;

			// Returns the LocalizedName of the first pair keyed by the path whose view model has a
			// matching PropertyName; null view models are skipped, and no match gives an empty
			// string.
			foreach (var keyPropViewModelPair in NavigationPropertyNames.Where(kvp => kvp.Key == path))
			{
				if (keyPropViewModelPair.Value != null && keyPropViewModelPair.Value.PropertyName == property)
					return keyPropViewModelPair.Value.LocalizedName;
			}

			return string.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		protected override Freezable CreateInstanceCore()
		{
			return new NavigationPropertyConverter();
		}

		#endregion
	}
}
