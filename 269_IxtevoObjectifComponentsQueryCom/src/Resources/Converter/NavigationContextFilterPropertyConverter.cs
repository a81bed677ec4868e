using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
	/// <summary>
	/// Freezable so the converter can sit in resources and take a bound NavigationPropertyNames
	/// list; Convert answers with an empty string whenever a match cannot be made.
	/// </summary>
	public class NavigationContextFilterPropertyConverter : Freezable, IMultiValueConverter
	{
		public IEnumerable<KeyValuePair<string, ContextFilterPropertyViewModel>> NavigationPropertyNames
		{
			get { return (IEnumerable<KeyValuePair<string, ContextFilterPropertyViewModel>>)GetValue(NavigationPropertyNamesProperty); }
			set { SetValue(NavigationPropertyNamesProperty, value); }
		}

		// Using a DependencyProperty as the backing store for NavigationPropertyNames.  
		// This enables animation, styling, binding, etc...
		public static readonly DependencyProperty NavigationPropertyNamesProperty = DependencyProperty.Register(
			"NavigationPropertyNames", typeof(IEnumerable<KeyValuePair<string, ContextFilterPropertyViewModel>>), typeof(NavigationContextFilterPropertyConverter), new UIPropertyMetadata(null));

		/// <summary>
		/// Konverter um aus dem Navigations pfad und des namen die Lokaliesierter namen für die property zurück geben.
		/// </summary>
		/// <param name="values">
		/// 0 = NavigationPath
		/// 1 = PropertyName
		/// </param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>Localisierter anzeige namen</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Exactly three bound values are required even though only the first two are read.
			if (values == null || values.Length != 3)
			{
				return string.Empty;
			}

			if (!(values[0] is string) || !(values[1] is string))
			{
				return string.Empty;
			}
			string navigationPath = values[0] as string;
			string propertyName = values[1] as string;

			if (NavigationPropertyNames == null)
			{
				return string.Empty;
			}

			// A navigation path can map to several properties, so all entries with that key are
			// scanned and the first whose PropertyName also matches wins; entries with a null
			// value are passed over.
			foreach (var kvp in NavigationPropertyNames.Where(kvp => kvp.Key == navigationPath))
			{
				if (kvp.Value != null && kvp.Value.PropertyName == propertyName)
				{
					return kvp.Value.LocalizedDisplayName;
				}
			}
			return string.Empty;
		}


		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		protected override Freezable CreateInstanceCore()
		{
			return new NavigationContextFilterPropertyConverter();
		}
	}
}
