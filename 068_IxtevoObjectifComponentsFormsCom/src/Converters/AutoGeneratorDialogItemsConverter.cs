namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
    using Ixtevo.RiaFramework.RiaViewModel;

	/// <summary>
	/// Converter for converting a list of properties <see cref="FormPropertyViewModel" /> and a boolean indicating if used properties should be filtered to the displayed set of properties.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
	public class AutoGeneratorDialogItemsConverter : IMultiValueConverter
	{
        #region Public Methods

		/// <summary>
		/// Function for Converting a list of properties <see cref="FormPropertyViewModel" /> and a boolean indicating if used properties should be filtered to the displayed set of properties.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// Values must contain a list of type <see cref="FormPropertyViewModel" />.
		/// and a boolean value indicating if used properties should be filtered.
		/// </param>
		/// <param name="targetType">
		/// The type of the binding target property.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter print.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>A collection of FormPropertyViewModel.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings: 0 view model, 1 filter-used flag, 2 advanced-joins flag, 3 item source, 4
            // form type.
            if (values.Length != 5)
            {
                return Binding.DoNothing;
            }

            // The form type is checked first because the checks below depend on it.
            if (!(values[4] is FormUsageKind layoutKind))
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is ViewModel viewModel))
            {
                return Binding.DoNothing;
            }

            // The dialog model is found from the bound view model or one of its parents; outside
            // the dialog nothing is produced.
            var dialogModel = viewModel.GetThisOrParentViewModelOfType<FormLayoutAutoGeneratorDialogModel>();

            if (dialogModel == null)
            {
                return Binding.DoNothing;
            }

            // For Directory forms the bound view model must be the dialog model itself, not a
            // child of it.
            if (layoutKind == FormUsageKind.EditElementProperties && viewModel != dialogModel)
            {
                return Binding.DoNothing;
            }

            // A missing filter flag is tolerated only for Search forms; other forms keep the
            // current value.
            if (!(values[1] is bool filterUsedProperties) && layoutKind != FormUsageKind.EditQueryFilter)
            {
                return Binding.DoNothing;
            }

            // The advanced-joins flag must be a bool, but its value is not used further in this
            // method.
            if (!(values[2] is bool useAdvancedJoins))
            {
                return Binding.DoNothing;
            }

            // The dialog's own setting is used when no bool flag was bound, which can only happen
            // for Search forms.
            filterUsedProperties = values[1] is bool ignoreUsedPropertiesFilter
                ? ignoreUsedPropertiesFilter
                : dialogModel.IsFilteringUsedProperties;
            // The items are sorted by DisplayName; a result that is not a ListCollectionView
            // cannot take the filter below.
            var collectionView =
                TreeViewItemsSortConverter.Instance.Convert(values[3], targetType, "DisplayName", culture) as
                    System.Windows.Data.ListCollectionView;
            if (collectionView == null)
            {
                return Binding.DoNothing;
            }

            // Localizing before filtering lets display names and sort keys use current localized
            // texts.
            foreach (var property in collectionView.SourceCollection.OfType<FormPropertyViewModel>())
            {
                property.Localize();
            }

            foreach (var join in collectionView.SourceCollection.OfType<FormJoinViewModel>())
            {
                join.Localize();
            }

            // A single "*" entry disables type filtering, which also bypasses the used-property
            // filter.
            var noTypeFilter = dialogModel.SelectablePropertyTypes.Count == 1 &&
                               dialogModel.SelectablePropertyTypes.Single() == "*";
            collectionView.Filter = item =>
            {
                if (noTypeFilter)
				{
					return true;
				}

				if (item is FormJoinViewModel join)
                {
                    // A bound join stays visible while at least one of its properties is still
                    // unbound, so remaining properties can still be picked.
                    return (!filterUsedProperties || !join.IsBoundInDesigner || join.FormProperties.Any(prop => !prop.IsBoundInDesigner)) &&
                           CheckJoinAvailable(dialogModel, join);
                }

                // Items that are neither joins nor properties are never filtered out.
                if (!(item is FormPropertyViewModel property))
                {
					return true;
				}

				return (!filterUsedProperties || !property.IsBoundInDesigner) && CheckPropertyAvailable(dialogModel, property);
            };

            return collectionView;
        }

		/// <summary>
		/// Not supported since there is no use case for this in the FormsDesigner.
		/// </summary>
		/// <param name="value">The property form to convert back. Will be null.</param>
		/// <param name="targetTypes">The type to convert to.</param>
		/// <param name="parameter">The command parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns>Nothing.</returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		/// <summary>
		/// A join is available if its target type matches a selectable type by suffix, if
		/// "IElement" is selectable and the join is a subsets or element property, or if any of its
		/// properties is available.
		/// </summary>
		private static bool CheckJoinAvailable(FormLayoutAutoGeneratorDialogModel dialogModel, FormJoinViewModel join)
        {
            return dialogModel.SelectablePropertyTypes.Any(type =>
                       type.EndsWith(join.TargetElementName) ||
                       (type == "IElement" && (join.IsSubsetsProperty || join.IsElementProperty))) ||
                   join.FormProperties.Any(prop => CheckPropertyAvailable(dialogModel, prop));
        }

        private static bool CheckPropertyAvailable(FormLayoutAutoGeneratorDialogModel dialogModel,
            FormPropertyViewModel property)
        {
            // A top-level property that also serves as the navigation property of a dialog join is
            // hidden, so it is offered only through the join.
            if (dialogModel.FormProperties.Contains(property))
            {
                if (dialogModel.FormJoins.Any(join => join.NavigationProperty == property.PropertyName))
                {
                    return false;
                }
            }
            else
            {
                // Pseudo properties inside joins skip the type and format checks.
                if (property.IsPseudoProperty)
                {
                    return true;
                }

                // Inside a join, a property that is itself the navigation of a nested join is
                // hidden for the same reason.
                var parentJoin = property.ParentViewModel as FormJoinViewModel;
                if (parentJoin != null)
                {
                    if (parentJoin.FormJoins.Any(join => join.NavigationProperty == property.PropertyName))
                    {
                        return false;
                    }
                }
            }

            // The type matches if either name ends with the other, e.g. "String" against
            // "System.String". Rejected formats are compared as "ByteArrayFormat.X" or
            // "LargeTextFormat.X" strings.
            return dialogModel.SelectablePropertyTypes.Any(type => type.EndsWith(property.PropertyType) || property.PropertyType.EndsWith(type)) &&
       (!dialogModel.RejectedTypeFormats.Any() || dialogModel.RejectedTypeFormats.All(format => format != $"ByteArrayFormat.{property.ByteArrayFormat}" && format != $"LargeTextFormat.{property.LargeTextFormat}"));
		}

		#region Public Fields

		/// <summary>
		/// An instance of this converter.
		/// </summary>
		public static readonly AutoGeneratorDialogItemsConverter Instance =
            new AutoGeneratorDialogItemsConverter();

        #endregion Public Fields
    }
}
