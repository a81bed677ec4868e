/*
 * Builds the label of a form property shown in the property selection and layout auto-generation
 * dialogs, using PropertyName or DisplayName depending on the bool second value. A localized
 * bracketed suffix, naming the context stereotype, says whether the context is source or target.
 * It is added only when relationship sources are shown and another property in the same dialog
 * shares the PropertyName with a known direction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormPropertyViewToNameConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 2)
			{
				return Binding.DoNothing;
			}

			if (!(values[0] is FormPropertyViewModel itemsSourceAsFormPropertyViewModel))
			{
				return Binding.DoNothing;
			}

			if (!(values[1] is bool showRelationshipSource))
			{
				return Binding.DoNothing;
			}

			// When showRelationshipSource is true the technical PropertyName is shown. Otherwise
			// the DisplayName is shown, and no suffix is ever added.
			string propertyName = showRelationshipSource ? itemsSourceAsFormPropertyViewModel.PropertyName : itemsSourceAsFormPropertyViewModel.DisplayName;
			string contextStereoType = null;
			IEnumerable<FormPropertyViewModel> formProperties = null;
			if (itemsSourceAsFormPropertyViewModel.ParentViewModel is FormSelectPropertyDialogModel selectPropertyDialogModel)
			{
				formProperties = selectPropertyDialogModel.FormProperties;
				contextStereoType = selectPropertyDialogModel.ContextStereoTypeName;
			}
			else if (itemsSourceAsFormPropertyViewModel.ParentViewModel is FormLayoutAutoGeneratorDialogModel layoutAutoGeneratorDialogModel)
			{
				formProperties = layoutAutoGeneratorDialogModel.FormProperties;
				contextStereoType = layoutAutoGeneratorDialogModel.ContextStereoTypeName;
			}

			// No suffix is added without a known direction, without one of the two dialog parents
			// that supply the stereotype, or when sources are hidden.
			if (
				!itemsSourceAsFormPropertyViewModel.ContextIsSource.HasValue ||
				contextStereoType == null ||
				!showRelationshipSource)
			{
				return propertyName;
			}

			// If no other property has this PropertyName with a direction set, the plain name is
			// enough. When no dialog parent supplied the property list, the check is skipped.
			if (formProperties != null &&
				formProperties.All(prop =>
							prop == itemsSourceAsFormPropertyViewModel ||
							prop.PropertyName != itemsSourceAsFormPropertyViewModel.PropertyName ||
							!prop.ContextIsSource.HasValue))
			{
				return propertyName;
			}

			// The chosen message key, with the stereotype name appended, is localized and appended
			// to the name in brackets.
			string stringEnd = itemsSourceAsFormPropertyViewModel.ContextIsSource.Value
								   ? "_MESSAGE_|FormSelectPropertyDialogModel_FormPropertyViewModel_ContextIsSource|" + contextStereoType
								   : "_MESSAGE_|FormSelectPropertyDialogModel_FormPropertyViewModel_ContextIsTarget|" + contextStereoType;

			return propertyName + " [" + LocalizationManager.Instance.LocalizeString(stringEnd, true, false, false) + "]";
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		public static readonly FormPropertyViewToNameConverter Instance = new FormPropertyViewToNameConverter();

		#endregion
	}
}
