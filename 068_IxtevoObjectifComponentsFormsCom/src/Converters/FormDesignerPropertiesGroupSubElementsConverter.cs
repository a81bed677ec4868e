namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

	/// <summary>
	/// Converter that sorts sub elements for the form designer properties presenter.
	/// </summary>
	public class FormDesignerPropertiesGroupSubElementsConverter : IMultiValueConverter
    {
		#region Private Classes

		/// <summary>
		/// Comparer for comparing form designer group sub elements.
		/// </summary>
		/// <seealso cref="System.Collections.IComparer" />
		private class FormDesignerGroupSubElementsComparer : IComparer
		{
			#region Private Fields

			/// <summary>
			/// The fallback comparer for comparing unsupported view models.
			/// </summary>
			private static readonly ViewModelTypeAndNameComparer _fallbackComparer = new ViewModelTypeAndNameComparer();

			#endregion Private Fields

			#region Public Methods

			/// <summary>
			/// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
			/// </summary>
			/// <param name="x">The first object to compare.</param>
			/// <param name="y">The second object to compare.</param>
			/// <returns>A signed integer that indicates the relative values of x and y.</returns>
			public int Compare(object x, object y)
			{
				// Equal references compare as 0 before the preferred checks, so an item is never
				// ordered before itself.
				if (x == y)
				{
					return 0;
				}

				var leftItem = x as FormDesignerPropertiesSubGroupViewModel;
				var rightItem = y as FormDesignerPropertiesSubGroupViewModel;
				// The preferred sub group always sorts first. If both items were preferred, the
				// left one would win, but only one sub group can end with the same preferred name
				// in most cases.
				if (IsPreferredSubGroup(leftItem, GetParentPresenter(leftItem)))
				{
					return -1;
				}

				if (IsPreferredSubGroup(rightItem, GetParentPresenter(rightItem)))
				{
					return 1;
				}

                // All other items keep the type-and-name ordering.
                return _fallbackComparer.Compare(x, y);
			}

			#endregion Public Methods

			#region Private Methods

			/// <summary>
			/// Gets parent presenter model of the <paramref name="subGroup"/> model.
			/// </summary>
			/// <param name="subGroup">The sub group model for which the presenter model shall be retrieved from.</param>
			/// <returns>The parent presenter model.</returns>
			private FormDesignerPropertiesPresenterViewModel GetParentPresenter(FormDesignerPropertiesSubGroupViewModel subGroup)
			{
				// The presenter is two parents up: sub group, then group, then presenter. A null
				// anywhere gives null, and the item is then treated as not preferred.
				return (subGroup?.ParentViewModel as FormDesignerPropertiesGroupViewModel)?.ParentViewModel as
					FormDesignerPropertiesPresenterViewModel;
			}

			/// <summary>
			/// Indicates if a specific sub group model is a preferred sub group.
			/// </summary>
			/// <param name="subGroup">The model to check.</param>
			/// <param name="presenter">The parent group model.</param>
			/// <returns>True if the specified sub group model is a preferred sub group.</returns>
			private bool IsPreferredSubGroup(FormDesignerPropertiesSubGroupViewModel subGroup, FormDesignerPropertiesPresenterViewModel presenter)
			{
				if (subGroup == null || presenter == null)
				{
					return false;
				}

				// The same preference rule as in Convert below is used so that the sort and the
				// decision to apply it agree; change both together.
				string preferredFrequentlyUsedSubGroup = null;
				var selectedLayoutPreferredGroup = presenter.SelectedLayout?.PreferredFrequentlyUsedSubGroup;
				var selectedFormControlPreferredGroup =
					presenter.SelectedFormControls.Any() ? presenter.SelectedFormControls.First().PreferredFrequentlyUsedSubGroup : null;

				// Only a layout is selected: its preference is used.
				if (presenter.SelectedLayout != null && !presenter.SelectedFormControls.Any())
				{
					preferredFrequentlyUsedSubGroup = selectedLayoutPreferredGroup;
				}
				else if (presenter.SelectedLayout == null && presenter.SelectedFormControls.Any())
				{
					preferredFrequentlyUsedSubGroup = selectedFormControlPreferredGroup;
				}
				else if (selectedLayoutPreferredGroup == selectedFormControlPreferredGroup)
				{
					preferredFrequentlyUsedSubGroup = selectedFormControlPreferredGroup;
				}

				if (preferredFrequentlyUsedSubGroup == null)
				{
					return false;
				}

				// Matching is by suffix of the technical name, so a preferred value "X" also
				// matches "Group.X".
				if (subGroup.TechnicalName == null || !subGroup.TechnicalName.EndsWith(preferredFrequentlyUsedSubGroup))
				{
					return false;
				}

				return true;
			}

			#endregion Private Methods
		}

		#endregion Private Classes

		#region Public Fields

		/// <summary>
		/// Converter instance.
		/// </summary>
		public static FormDesignerPropertiesGroupSubElementsConverter Instance =
			new FormDesignerPropertiesGroupSubElementsConverter();

		#endregion Public Fields

		#region Private Fields

		/// <summary>
		/// Comparer instance.
		/// </summary>
		private static readonly FormDesignerGroupSubElementsComparer _subElementsComparer =
			new FormDesignerGroupSubElementsComparer();

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Function for sorting sub elements for the form designer properties presenter.
		/// </summary>
		/// <param name="values">
		/// An array of values that has been source bindings in the target.
		/// 0: The ControlPropertyMappings property of the FormDesignerPropertiesPresenterViewModel, 1: The PropertyCategories property of the FormDesignerPropertiesPresenterViewModel.
		/// 2: The current group model.
		/// 3: SortMode selection view model.
		/// 4: SortDirectionViewModel.
		/// </param>
		/// <param name="targetType">
		/// The type of the binding target property.
		/// </param>
		/// <param name="parameter">
		/// The converter parameter.
		/// </param>
		/// <param name="culture">
		/// The culture to use in the converter.
		/// </param>
		/// <returns>The filtered collection view.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Five bindings are expected: 0 and 1 feed the sorted list, 2 is the group, and 3 and
            // 4 are the sort mode and direction. Those last two are not read here but are still
            // required in the count.
            if (values.Count() != 5)
            {
                return Binding.DoNothing;
            }

			var currentGroup = values[2] as FormDesignerPropertiesGroupViewModel;
			if (currentGroup == null)
			{
				return Binding.DoNothing;
			}

			// The group's parent must be the presenter, since the preference is read from its
			// selection.
			var presenter = currentGroup?.ParentViewModel as FormDesignerPropertiesPresenterViewModel;
			if (presenter == null)
			{
				return Binding.DoNothing;
			}

			// This rule mirrors IsPreferredSubGroup in the comparer; the two must stay identical.
			string preferredFrequentlyUsedSubGroup = null;
			string selectedLayoutPreferredGroup = presenter.SelectedLayout?.PreferredFrequentlyUsedSubGroup;
			string selectedFormControlPreferredGroup = presenter.SelectedFormControls.Any() ? presenter.SelectedFormControls.First().PreferredFrequentlyUsedSubGroup : null;

			if (presenter.SelectedLayout != null && !presenter.SelectedFormControls.Any())
			{
				preferredFrequentlyUsedSubGroup = selectedLayoutPreferredGroup;
			}
			else if (presenter.SelectedLayout == null && presenter.SelectedFormControls.Any())
			{
				preferredFrequentlyUsedSubGroup = selectedFormControlPreferredGroup;
			}
			else if (selectedLayoutPreferredGroup == selectedFormControlPreferredGroup)
			{
				preferredFrequentlyUsedSubGroup = selectedFormControlPreferredGroup;
			}

			if (preferredFrequentlyUsedSubGroup != null)
			{
				// The result of this lookup is discarded, so it has no effect on the output.
				currentGroup.SubGroups.FirstOrDefault(subGroup => subGroup.TechnicalName != null && subGroup.TechnicalName.EndsWith(preferredFrequentlyUsedSubGroup));
			}

			// The list is built from mappings and categories and then sorted by the shared
			// composite converter.
			var collection =
				ObservableCompositeListSortApplicationConverter.Instance.Convert(new[] { values[0], values[1] }, targetType,
		parameter, culture);

			// Without a preference, the default order from the composite converter is kept.
			if (preferredFrequentlyUsedSubGroup == null)
			{
				return collection;
			}

			// The custom sort is set on the default view of the returned collection, so every
			// binding that uses that view sees this order. A non-ListCollectionView view would
			// throw here.
			var groupSortingCollectionView =
				(System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(collection);

			groupSortingCollectionView.CustomSort = _subElementsComparer;

			return collection;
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
	}
}
