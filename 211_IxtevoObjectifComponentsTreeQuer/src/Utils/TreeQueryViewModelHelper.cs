/*
 * Applies multi-column grid sorting to a view model's child collection and to its loaded
 * descendants. SortSubElements finds the collection by reflection and builds a sort function
 * ordered by every column that has a SortIndex. It assigns that function as SortFunction on an
 * ObservableCompositeList or ObservableCompositeListExt. The nested ViewModelComparer reads one
 * column's value from a view model, taken from a property, an AdditionalValues entry or the
 * current state. It compares those values with SortComparer, or by state-machine position when
 * they are states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
  public static class TreeQueryViewModelHelper
  {
    private static readonly MethodInfo FirePropertyChangedMethod =
      typeof(ViewModel).GetMethod("FirePropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);

    private static readonly ViewModelComparer Comparer = new ViewModelComparer();

    /// <summary>
    /// Overload for grid views that sorts by the view's own GridColumns; an object that is not a
    /// ViewModel casts to null and the extension returns at once.
    /// </summary>
    public static void SortSubElements(ISortableTreeGridView viewModel)
    {
      SortSubElements(viewModel as ViewModel, viewModel.GridColumns);
    }

    public static void SortSubElements(this ViewModel viewModel, IEnumerable<GridColumnViewModel> gridColumns, string collectionName = "SubElements")
    {
      // Without any column carrying a SortIndex there is nothing to sort, and the collection keeps
      // whatever SortFunction it already had.
      if (viewModel == null || gridColumns == null || gridColumns.All(col => !col.SortIndex.HasValue))
      {
        return;
      }

      // The collection is looked up by name, "SubElements" by default; a missing property or a
      // non-enumerable value ends the call quietly.
      PropertyInfo subElementsProperty = viewModel.GetType().GetProperty(collectionName);
      if (subElementsProperty == null)
      {
        return;
      }

      IEnumerable sortedSubElements = subElementsProperty.GetValue(viewModel, null) as IEnumerable;
      if (sortedSubElements == null)
      {
        return;
      }

      // The function snapshots the input with ToList, orders by the first column with OrderBy and
      // by each later one with ThenBy, each with its own comparer bound to that column. Example:
      // Name with SortIndex 1 and Position with SortIndex 0 sort by Position, then break ties by
      // Name.
      Func<IEnumerable, IList> sortFunction = unsortedList =>
      {
        IOrderedEnumerable<ViewModel> sortedList = null;
        foreach (GridColumnViewModel gridColumn in gridColumns.Where(col => col.SortIndex.HasValue).OrderBy(col => col.SortIndex.Value))
        {
          if (sortedList == null)
          {
            sortedList = unsortedList.Cast<ViewModel>()
              .ToList()
              .OrderBy(elem => elem, new ViewModelComparer { GridColumn = gridColumn });
            continue;
          }

          sortedList = sortedList.ThenBy(elem => elem, new ViewModelComparer { GridColumn = gridColumn });
        }

        // With no sortable column at the time the function runs, the input order is returned
        // unchanged as a list.
        return sortedList == null
            ? unsortedList.Cast<ViewModel>().ToList()
            : sortedList.ToList();
      };

      // Only these two list types take a SortFunction; for any other enumerable the method stops
      // without recursing.
      if (sortedSubElements is ObservableCompositeList obsSortedSubElements)
      {
        obsSortedSubElements.SortFunction = sortFunction;
      }
      else if (sortedSubElements is ObservableCompositeListExt obsExtSortedSubElements)
      {
        obsExtSortedSubElements.SortFunction = sortFunction;
      }
      else
      {
        return;
      }

      // Only children whose lazy children are loaded are sorted recursively, and that recursion
      // uses the default "SubElements" name, not the caller's collectionName.
      foreach (ViewModel subElement in sortedSubElements)
      {
        if (subElement.AreLazyChildrenLoaded)
        {
          SortSubElements(subElement, gridColumns);
        }
      }
    }

    /// <summary>
    /// Compares two view models by the single grid column in GridColumn, which must be set before
    /// Compare is called.
    /// </summary>
    private class ViewModelComparer : IComparer<ViewModel>
    {
      public GridColumnViewModel GridColumn { private get; set; }

      public int Compare(ViewModel x, ViewModel y)
      {
        if (GridColumn == null)
        {
          throw new InvalidOperationException();
        }

        object value1 = GetValue(x);
        object value2 = GetValue(y);

        // If either value is a state, both are compared as states; descending order swaps the
        // states and their view models together.
        if (value1 is StateViewModel || value2 is StateViewModel)
        {
          return GridColumn.SortOrder == SortOrderKind.ASCENDING
            ? SortStateViewModel(value1 as StateViewModel, value2 as StateViewModel, x, y)
            : SortStateViewModel(value2 as StateViewModel, value1 as StateViewModel, y, x);
        }

        // All other values go to SortComparer, with the arguments swapped for descending order.
        return GridColumn.SortOrder == SortOrderKind.ASCENDING
          ? _comparer.Compare(value1, value2)
          : _comparer.Compare(value2, value1);
      }

      /// <summary>
      /// Brackets around the key are trimmed, so "[Name]" becomes "Name". "CurrentStateName"
      /// resolves to a StateViewModel. Any other key is looked up as a public property first, then
      /// as an AdditionalValues entry, with null when neither exists.
      /// </summary>
      private object GetValue(ViewModel viewModel)
      {
        var gridColKey = GridColumn.Key.Trim(new[] { '[', ']' });

        if (gridColKey == "CurrentStateName")
        {
          return GetCurrentState(viewModel);
        }

        PropertyInfo propertyInfo = viewModel.GetType().GetProperty(gridColKey);
        if (propertyInfo != null)
        {
          return propertyInfo.GetValue(viewModel, null);
        }

        PropertyInfo additionalValueProperty = viewModel.GetType().GetProperty("AdditionalValues",
                                                                               typeof(Dictionary<string, object>));

        // For user-defined special columns the dictionary key gets "_Position" appended, so
        // "Priority" reads "Priority_Position"; this affects only the AdditionalValues lookup
        // below.
        if (GridColumn.IsUserDefinedProperty && GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Special)
        {
          gridColKey = $"{gridColKey}_Position";
        }

        if (additionalValueProperty != null)
        {
          var additionalValues = additionalValueProperty.GetValue(viewModel, null) as Dictionary<string, object>;
          if (additionalValues != null &&
            additionalValues.TryGetValue(gridColKey, out var value))
          {
            return value;
          }
        }

        return null;
      }

      /// <summary>
      /// Resolves the stereotype id from, in order, the single deviance context entity id, a
      /// StereoTypeId property of type EntityId, and finally EntityId.StereoTypeId.
      /// </summary>
      private StateViewModel GetCurrentState(ViewModel viewModel)
      {
        if (viewModel == null || viewModel.EntityId == null)
        {
          return null;
        }

        string stereoTypeId = null;
        // Used only when exactly one deviance context entity id exists; zero or several fall
        // through to the next source.
        if (viewModel.DevianceCommandContextEntityIds.Count() == 1)
        {
          stereoTypeId = viewModel.DevianceCommandContextEntityIds.FirstOrDefault().StereoTypeId;
        }

        if (string.IsNullOrEmpty(stereoTypeId))
        {
          var property = viewModel.GetType().GetProperty("StereoTypeId", typeof(EntityId));
          if (property != null)
          {
            var value = property.GetValue(viewModel, null) as EntityId;
            if (value != null)
            {
              stereoTypeId = value.Id;
            }
          }
        }

        if (string.IsNullOrEmpty(stereoTypeId))
        {
          stereoTypeId = viewModel.EntityId.StereoTypeId;
        }

        EntityId currentStateId = null;
        // A state id, when present, is preferred and looked up in the cache; otherwise the state
        // is found by name.
        PropertyInfo currentStateIdProperty = viewModel.GetType().GetProperty("CurrentStateId", typeof(EntityId));
        if (currentStateIdProperty != null)
        {
          currentStateId = currentStateIdProperty.GetValue(viewModel, null) as EntityId;
        }

        if (currentStateId != null)
        {
          return ApplicationService.WorkspaceMenu.GetStateByIdFromCache(currentStateId, stereoTypeId) as StateViewModel;
        }

        string currentStateName = null;
        // The name comes from a CurrentStateName property, or, if there is none, from
        // AdditionalValues["CurrentStateName"] when it holds a string.
        PropertyInfo property1 = viewModel.GetType().GetProperty("CurrentStateName");
        if (property1 != null)
        {
          currentStateName = property1.GetValue(viewModel, null) as string;
        }
        else
        {
          PropertyInfo additionalValueProperty = viewModel.GetType().GetProperty("AdditionalValues",
                                                                                 typeof(Dictionary<string, object>));

          if (additionalValueProperty != null)
          {
            var additionalValues = additionalValueProperty.GetValue(viewModel, null) as Dictionary<string, object>;
            if (additionalValues != null &&
              additionalValues.TryGetValue("CurrentStateName", out var value) && value is string currentStateNameFromAdditionalValue)
            {
              currentStateName = currentStateNameFromAdditionalValue;
            }
          }
        }

        // Without a state id or a non-empty name no state can be resolved, and null is returned.
        if (string.IsNullOrEmpty(currentStateName))
        {
          return null;
        }

        return ApplicationService.WorkspaceMenu.GetStateByNameFromCache(currentStateName, stereoTypeId) as StateViewModel;
      }

      /// <summary>
      /// Shared comparer for all non-state values.
      /// </summary>
      private readonly SortComparer _comparer = new SortComparer();


      /// <summary>
      /// A null state is ordered by NaturalSortComparer. States from different state machines are
      /// ordered by their view models' stereotype ids. States of the same machine are ordered by
      /// Position, so Position 2 sorts before 5.
      /// </summary>
      private int SortStateViewModel(StateViewModel state1, StateViewModel state2,
                                     ViewModel viewModel1, ViewModel viewModel2)
        {
            if (state1 == null || state2 == null)
            {
                return new NaturalSortComparer().Compare(state1, state2);
            }

            if (!state1.StateMachineId.EqualsIgnoreVersion(state2.StateMachineId))
            {
                return viewModel1.EntityId.StereoTypeId.CompareTo(viewModel2.EntityId.StereoTypeId);
            }

            return state1.Position.CompareTo(state2.Position);
        }
    }
  }
}
