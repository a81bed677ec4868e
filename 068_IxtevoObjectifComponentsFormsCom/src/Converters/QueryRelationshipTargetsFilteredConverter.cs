/*
 * Returns a sorted and filtered view of a relationship query's targets or sources that hides
 * entries marked IsRemoved. The side comes from ContextIsSource unless the parameter forces
 * "Targets" or "Sources". Sorting is by Position or by Name and is done by
 * TreeViewItemsSortConverter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class QueryRelationshipTargetsFilteredConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 2)
			{
				return Binding.DoNothing;
			}

			if (!(values[0] is QueryRelationshipPropertyViewModel queryRelPropertyViewModel))
			{
				return Binding.DoNothing;
			}

			if (!(values[1] is RelationshipSortingKind))
			{
				return Binding.DoNothing;
			}
			RelationshipSortingKind relationshipSorting = (RelationshipSortingKind)values[1];

			// A true ContextIsSource selects Targets, and any parameter other than the two strings
			// keeps this default.
			bool targetSource = queryRelPropertyViewModel.ContextIsSource;
			if (parameter != null)
			{
				if (parameter.Equals("Targets"))
				{
					targetSource = true;
				}
				else if (parameter.Equals("Sources"))
				{
					targetSource = false;
				}
			}

			// Every RelationshipSortingKind other than Position sorts by Name.
			string sortingPropertyName = "Name";
			if (relationshipSorting == RelationshipSortingKind.Position)
			{
				sortingPropertyName = "Position";
			}

			// If the sort converter does not return a ListCollectionView, the target is left
			// unchanged rather than shown unfiltered.
			if (!(TreeViewItemsSortConverter.Instance.Convert(targetSource ? queryRelPropertyViewModel.Targets : queryRelPropertyViewModel.Sources, targetType, sortingPropertyName, culture) is ListCollectionView collView))
			{
				return Binding.DoNothing;
			}

			collView.Filter =
				item =>
				{
					// Items that are not a QueryRelationshipTargetViewModel always stay visible.
					if (!(item is QueryRelationshipTargetViewModel relationshipTargetViewModel))
					{
						return true;
					}

					return !relationshipTargetViewModel.IsRemoved;
				};

			return collView;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		public static QueryRelationshipTargetsFilteredConverter Instance = new QueryRelationshipTargetsFilteredConverter();

		#endregion
	}
}
