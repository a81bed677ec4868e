/*
 * Sets the marks of a property selection tree from the properties a query instance already has.
 * All marks in the query type and its nested joins are cleared first. Then each instance property
 * marks the selectable property with its name at its own level. Finally every join gets a
 * three-state mark computed bottom-up from its children.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Preselect the properties of a query instance in the property selection dialog
    /// </summary>
    internal static class QueryPropertySelector
    {
        internal static void PreselectProperties(this QueryTypePropertySelectionViewModel dialog, IEnumerable<QueryInstancePropertyViewModel> propertiesToPreselect)
        {
            // Clearing first stops marks left from an earlier use of the dialog from surviving.
            DeselectAllProperties(dialog);

            foreach (var queryInstanceProperty in propertiesToPreselect)
            {
                PreselectProperty(dialog, queryInstanceProperty);
            }

            // Three-state marks are computed only after all property marks are set, since each
            // join's state depends on them.
            foreach (var queryJoinViewModel in dialog.QueryJoins)
            {
                SetJoinsIsMarkedThreeState(queryJoinViewModel);
            }
        }

        private static void PreselectProperty(QueryTypePropertySelectionViewModel dialog, QueryInstancePropertyViewModel queryInstancePropertyViewModel)
        {
            // Root properties match on QueryTypeId ignoring version and then by name only, without
            // comparing kind; an instance property with no match leaves the tree unchanged.
            if (dialog.EntityId.EqualsIgnoreVersion(queryInstancePropertyViewModel.QueryTypeId))
            {
                var property = dialog.QueryProperties.FirstOrDefault(p => p.PropertyName == queryInstancePropertyViewModel.Name);
                if (property != null)
                {
                    property.IsMarked = true;
                }
            }
            else if (queryInstancePropertyViewModel.QueryJoinId != null && TryGetQueryJoinViewModel(dialog.QueryJoins, queryInstancePropertyViewModel.QueryJoinId, out var queryJoinViewModel))
            {
                var property = queryJoinViewModel.QueryProperties.FirstOrDefault(p => p.PropertyName == queryInstancePropertyViewModel.Name);
                if (property != null)
                {
                    property.IsMarked = true;
                }
            }
        }

        private static void DeselectAllProperties(QueryTypePropertySelectionViewModel dialog)
        {
            dialog.QueryProperties.ForEach(p => p.IsMarked = false);
            dialog.QueryJoins.ForEach(DeselectAllProperties);
        }

        private static void DeselectAllProperties(QueryJoinViewModel queryJoinViewModel)
        {
            queryJoinViewModel.QueryProperties.ForEach(p => p.IsMarked = false);
            queryJoinViewModel.QueryJoins.ForEach(DeselectAllProperties);
        }

        /// <summary>
        /// Set IsMarkedThreeState and return join's marked state
        /// </summary>
        private static bool? SetJoinsIsMarkedThreeState(QueryJoinViewModel queryJoinViewModel)
        {
            // Result is false when nothing below is marked, null when some is, and true when
            // nothing is left unmarked, with child joins computed first. Example: two marked
            // properties give true, one marked and one unmarked give null, and none marked gives
            // false; a join with no properties and no joins also gives true.
            bool? markedState = false;
            bool hasChildItems = false;

            foreach (var property in queryJoinViewModel.QueryProperties)
            {
                if (property.IsMarked)
                {
                    markedState = null;
                    continue;
                }

                hasChildItems = true;
            }

            foreach (var join in queryJoinViewModel.QueryJoins)
            {
                var state = SetJoinsIsMarkedThreeState(join);
                // A fully marked child join counts as marked content, not as an unmarked item.
                if (state == true)
                {
                    markedState = null;
                    continue;
                }

                if (state == null)
                {
                    markedState = null;
                }

                hasChildItems = true;
            }

            if (!hasChildItems)
            {
                markedState = true;
            }

            return queryJoinViewModel.IsMarkedThreeState = markedState;
        }

        private static bool TryGetQueryJoinViewModel(IEnumerable<QueryJoinViewModel> queryJoins, EntityId queryJoinId, out QueryJoinViewModel queryJoinViewModel)
        {
            // Checks this level first, then searches each join's nested joins depth-first; the
            // break stops at the first hit, since later calls would overwrite the out value.
            queryJoinViewModel = queryJoins.FirstOrDefault(qj => qj.EntityId.EqualsIgnoreVersion(queryJoinId));
            if (queryJoinViewModel == null)
            {
                foreach (var queryJoin in queryJoins)
                {
                    if (TryGetQueryJoinViewModel(queryJoin.QueryJoins, queryJoinId, out queryJoinViewModel))
                    {
                        break;
                    }
                }
            }

            return queryJoinViewModel != null;
        }
    }
}
