/*
 * Picks the caption for a form layout button from three bound values: localization targets, a
 * plain caption string and a command. A localized entry whose name matches the converter parameter
 * comes first. Within that entry, the value for the current UI culture's IETF tag wins, then the
 * entry with an empty culture. Failing that, the plain caption is used, and last the command's
 * name. Captions from the first two sources have '&' replaced by '_'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormLayoutButtonCaptionConverter : IMultiValueConverter
	{
		public static FormLayoutButtonCaptionConverter Instance = new FormLayoutButtonCaptionConverter();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Exactly three values and a parameter naming the caption property are required;
			// otherwise the target is left unchanged.
			if (values.Length != 3 || parameter == null)
			{
				return Binding.DoNothing;
			}

			var captionPropertyName = parameter.ToString();
			var captionValue = values[0] as string;
			var localizationTargets = values[1] as IEnumerable<LocalizationTargetViewModel>;
			var command = values[2] as IViewModelCommand;

			if (localizationTargets != null)
			{
				var captionElement = localizationTargets.FirstOrDefault(l => l.Name == captionPropertyName);
				if (captionElement != null)
				{
					var currentCaption = captionElement.Values.FirstOrDefault(v => v.Culture == Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);
					if (currentCaption != null)
					{
						// '&' becomes '_', the WPF access-key marker, so "Save &As" is shown as
						// "Save _As".
						return currentCaption.Value.ToString().Replace('&', '_');
					}
					// Fall back to invariant culture value
					currentCaption = captionElement.Values.FirstOrDefault(v => v.Culture == string.Empty);
					if (currentCaption != null)
					{
						return currentCaption.Value.ToString().Replace('&', '_');
					}
				}
			}
			if (!String.IsNullOrEmpty(captionValue))
			{
				return captionValue.Replace('&', '_');
			}

			// With no command either, the result is an empty string rather than DoNothing.
			return command != null ? command.Name : string.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
