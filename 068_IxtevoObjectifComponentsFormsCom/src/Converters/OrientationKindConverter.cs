/*
 * Turns a form control panel's orientation into layout values for its children, chosen by the
 * string parameter. A horizontal panel gives Width 1 and a stretched vertical alignment; a
 * vertical panel gives Height 1 and a stretched horizontal alignment. The other size is NaN and
 * the other alignment is Center.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class OrientationKindConverter : IValueConverter
	{
		public static OrientationKindConverter Instance = new OrientationKindConverter();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var formControlPanel = value as FormControlPanelViewModel;
			if (formControlPanel == null) return Binding.DoNothing;
			else value = formControlPanel.Orientation;

			// System.Convert is written in full because the method's own name is Convert. Any
			// parameter other than the four handled names falls through to DoNothing.
			string orientationKind = System.Convert.ToString(parameter);
			var orientationKindValue = (OrientationKind)value;

			if (orientationKind == "Width")
			{
				// The cast keeps 1 a boxed int; without it the conditional would be typed double
				// and return 1.0.
				return orientationKindValue == OrientationKind.Horizontal ? (object)1 : double.NaN;
			}

			if (orientationKind == "Height")
			{
				return orientationKindValue == OrientationKind.Vertical ? (object)1 : double.NaN;
			}

			if (orientationKind == "VerticalAlignment")
			{

				return orientationKindValue == OrientationKind.Horizontal ?
					VerticalAlignment.Stretch : VerticalAlignment.Center;
			}
			if (orientationKind == "HorizontalAlignment")
			{
				return orientationKindValue == OrientationKind.Vertical ?
					HorizontalAlignment.Stretch :
					HorizontalAlignment.Center;
			}

			return Binding.DoNothing;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
