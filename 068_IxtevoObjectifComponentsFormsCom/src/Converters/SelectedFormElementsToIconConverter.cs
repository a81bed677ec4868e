using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class SelectedFormElementsToIconConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		/// <summary>
		/// Converters values for binding
		/// </summary>
		/// <param name="values">values to convert</param>
		/// <param name="targetType">the type of the target property, as a type reference.</param>
		/// <param name="parameter">parameter</param>
		/// <param name="culture">the culture to use in the converter.</param>
		/// <returns>A converted value.  If the method returns null, the valid null value is used.</returns>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Layout and list of controls
			if (values.Count() != 2)
			{
				return Binding.DoNothing;
			}

			string type = null;
			FormLayoutViewModel layoutViewModel = values[0] as FormLayoutViewModel;
			if (layoutViewModel != null)
			{
				type = layoutViewModel.GetType().FullName;
			}

			ObservableCollection<FormControlViewModel> controlViewModels = values[1] as ObservableCollection<FormControlViewModel>;

			// Find out how many elements are currently selected
			int selectedElements = 0;

			// A selected layout counts as one element, in addition to the selected controls.
			if (type != null)
			{
				++selectedElements;
			}

			if (controlViewModels != null)
			{
				selectedElements += controlViewModels.Count;
			}

			if (selectedElements == 1)
			{
				// Exactly one element is selected
				// Return the appropriate icon for the element
				if (type != null)
				{
					return StringToIconConverter.Instance.Convert(type, targetType, "PropertyPaneIcon", culture);
				}

				// A count of one with no layout means the control collection holds exactly one
				// control.
				return StringToIconConverter.Instance.Convert(controlViewModels.Single().GetType().FullName, targetType, "PropertyPaneIcon", culture);
			}

			if (selectedElements > 1)
			{
				// More than one element is selected
				FormControlViewModel firstSelectedControl = controlViewModels.FirstOrDefault();

				// Return a distinct icon if all selected elements are of the same type. Otherwise return a "multiple items" icon
				if (type == null && firstSelectedControl != null && controlViewModels.All(control => control.GetType().FullName == firstSelectedControl.GetType().FullName))
				{
					return StringToIconConverter.Instance.Convert(firstSelectedControl.GetType().FullName, targetType, "PropertyPaneIcon", culture);
				}

				// Return an icon to inidicate multiple items have been selected
				return StringToIconConverter.Instance.Convert("FormDesigner_MultipleControls", targetType, "PropertyPaneIcon", culture);
			}

			// Nothing is selected, so return an empty icon
			return new DataTemplate();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		/// <summary>
		/// Only instance of the converter
		/// </summary>
		public static readonly SelectedFormElementsToIconConverter Instance = new SelectedFormElementsToIconConverter();

		#endregion
	}
}
