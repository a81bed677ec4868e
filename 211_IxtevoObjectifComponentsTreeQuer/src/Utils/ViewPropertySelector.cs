/*
 * Sets the marks of a selection dialog from a list of stored customized properties. It first
 * clears every mark in the tree, then marks each dialog property that matches a stored one, then
 * recomputes every path's three-state mark bottom-up. A stored property without a path uuid is
 * looked up among the root properties. Any other stored property is found by searching the path
 * tree for its PathUuid and then matching inside that path by attribute uuid, entity id or
 * calculated type name. The order matters: marks from earlier calls must be cleared before
 * marking, and the three-state values need all marks to be set first.
 */
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
    internal static class ViewPropertySelector
    {
        internal static void PreselectProperties(this ViewTypePropertySelectionViewModel dialog, IEnumerable<CustomizedViewTypePropertyViewModel> propertiesToPreselect)
        {
            // Clearing first ensures that only the passed properties end up marked.
            DeselectAllProperties(dialog);
            foreach (CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel in propertiesToPreselect)
            {
                PreselectProperty(dialog, customizedViewTypePropertyViewModel);
            }

            // Runs after all properties are marked, because each path's state is derived from its
            // properties and subpaths.
            foreach (var path in dialog.ViewTypePaths)
            {
                SetPathsIsMarkedThreeState(path);
            }
        }

        private static void PreselectProperty(ViewTypePropertySelectionViewModel dialog, CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel)
        {
            // A null path uuid means the stored property sits at root level in the dialog.
            if (customizedViewTypePropertyViewModel.ViewTypePathUuid == null)
            {
                ViewTypePropertyViewModel viewTypeProperty = GetViewTypeProperty(dialog.ViewTypeProperties, customizedViewTypePropertyViewModel);

                if (viewTypeProperty != null)
                    viewTypeProperty.IsMarked = true;
            }
            else
            {
                ViewTypePathViewModel viewTypePath;

                // A stored property whose path or property no longer exists in the dialog is
                // ignored.
                if (TryGetViewTypePathViewModel(dialog.ViewTypePaths, customizedViewTypePropertyViewModel.ViewTypePathUuid.Value, out viewTypePath))
                {
                    ViewTypePropertyViewModel viewTypeProperty = GetViewTypeProperty(viewTypePath.ViewTypeProperties, customizedViewTypePropertyViewModel);

                    if (viewTypeProperty != null)
                        viewTypeProperty.IsMarked = true;
                }
            }
        }

        /// <summary>
        /// The path is not compared here because the caller has already picked the property list
        /// for the right path. It returns null for any other kind.
        /// </summary>
        private static ViewTypePropertyViewModel GetViewTypeProperty(IEnumerable<ViewTypePropertyViewModel> properties, CustomizedViewTypePropertyViewModel customizedViewTypePropertyViewModel)
        {
            if (customizedViewTypePropertyViewModel.AttributeKind == ViewAttributeKind.Property ||
                customizedViewTypePropertyViewModel.AttributeKind == ViewAttributeKind.Layout ||
                customizedViewTypePropertyViewModel.AttributeKind == ViewAttributeKind.Table)
            {
                return properties.FirstOrDefault(p => p.AttributeUuid == customizedViewTypePropertyViewModel.AttributeUuid);
            }
            else if (customizedViewTypePropertyViewModel.AttributeKind == ViewAttributeKind.StereotypeAssociationStatus)
            {
                // Dialog properties without an entity id are skipped.
                return properties.FirstOrDefault(p => p.EntityId != null && p.EntityId.EqualsIgnoreVersion(customizedViewTypePropertyViewModel.StereoTypePropertyTypeId));
            }
            else if (customizedViewTypePropertyViewModel.AttributeKind == ViewAttributeKind.CALCULATED_PROPERTY)
            {
                ViewTypePropertyViewModel property = null;
                property = properties.FirstOrDefault(
                    p => (!string.IsNullOrWhiteSpace(p.CalculatedPropertyFullTypeName) &&
                          p.CalculatedPropertyFullTypeName == customizedViewTypePropertyViewModel.CalculatedPropertyFullTypeName)
                          );
                return property;
            }
            return null;

        }

        /// <summary>
        /// Clears the marks on root properties, then on the whole path tree recursively.
        /// </summary>
        private static void DeselectAllProperties(ViewTypePropertySelectionViewModel dialog)
        {
            dialog.ViewTypeProperties.ForEach(p => p.IsMarked = false);
            dialog.ViewTypePaths.ForEach(DeselectAllProperties);
        }

        private static void DeselectAllProperties(ViewTypePathViewModel viewTypePath)
        {
            viewTypePath.ViewTypeProperties.ForEach(p => p.IsMarked = false);
            viewTypePath.ViewTypePaths.ForEach(DeselectAllProperties);
        }

        /// <summary>
        /// Computes, stores and returns a path's three-state mark. The result is true when nothing
        /// below is unmarked, null when marked and unmarked items are mixed, and false when nothing
        /// below is marked. Marked properties or subpaths that are true or null set the result to
        /// null. An unmarked property or a subpath that is not true records that something is
        /// unmarked. If nothing unmarked was seen, the result becomes true. For example, properties
        /// [marked, unmarked] give null, all marked with no subpaths give true, and a path with no
        /// properties and no subpaths gives true.
        /// </summary>
        private static bool? SetPathsIsMarkedThreeState(ViewTypePathViewModel viewTypePath)
        {
            bool? isMarkedThreeState = false;
            bool isFalse = false;

            foreach (var property in viewTypePath.ViewTypeProperties)
            {
                if (property.IsMarked)
                {
                    isMarkedThreeState = null;
                }
                else
                {
                    isFalse = true;
                }
            }

            foreach (var path in viewTypePath.ViewTypePaths)
            {
                var nextThreestate = SetPathsIsMarkedThreeState(path);

                if (nextThreestate == true)
                {
                    isMarkedThreeState = null;
                }
                else
                {
                    // A mixed subpath makes the parent mixed, while a false subpath only counts as
                    // something unmarked.
                    if (nextThreestate == null)
                    {
                        isMarkedThreeState = null;
                    }
                    isFalse = true;
                }
            }
            if (!isFalse)
            {
                isMarkedThreeState = true;
            }
            return viewTypePath.IsMarkedThreeState = isMarkedThreeState;
        }

        /// <summary>
        /// Checks the direct children for the uuid first, then recurses into each child's subpaths
        /// in order and stops at the first hit. It returns false with a null result when the uuid
        /// is found nowhere.
        /// </summary>
        private static bool TryGetViewTypePathViewModel(IEnumerable<ViewTypePathViewModel> viewTypePaths, System.Guid viewTypePathUuid, out ViewTypePathViewModel viewTypePathViewModel)
        {
            viewTypePathViewModel = viewTypePaths.FirstOrDefault(path => path.PathUuid == viewTypePathUuid);
            if (viewTypePathViewModel == null)
            {
                foreach (var path in viewTypePaths)
                {
                    if (TryGetViewTypePathViewModel(path.ViewTypePaths, viewTypePathUuid, out viewTypePathViewModel))
                        break;
                }
            }
            return viewTypePathViewModel != null;
        }
    }
}
