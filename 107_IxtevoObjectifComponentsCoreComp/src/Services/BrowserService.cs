/*
 * Selects a view model in a browser or selection-dialog tree and expands its ancestors so the
 * selection is visible. Each expand routine first clears the currently selected children, then
 * finds the target by entity id (or takes it directly) and marks it selected. It then climbs
 * ParentViewModel links, setting a public IsExpanded property found by reflection on each runtime
 * type. The routines differ in which node ends the climb and in whether the target itself is
 * expanded. GetEntityIdToPreload separately reads the id that a context view model holds for
 * preloading.
 */
using System.Reflection;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public class BrowserService
    {
        /// <summary>
        /// Only the three context view model types carry an EntityIdToPreload. Any other type, or
        /// null (for which every is test fails), yields null.
        /// </summary>
        public static EntityId GetEntityIdToPreload(ViewModel systemContextViewModel)
        {
            if (systemContextViewModel is SystemContextViewModel)
            {
                return ((SystemContextViewModel) systemContextViewModel).EntityIdToPreload;
            }

            if (systemContextViewModel is OrganizationContextViewModel)
            {
                return ((OrganizationContextViewModel) systemContextViewModel).EntityIdToPreload;
            }

            if (systemContextViewModel is ActivityContextViewModel)
            {
                return ((ActivityContextViewModel) systemContextViewModel).EntityIdToPreload;
            }

            return null;
        }

        public static void ExpandContextInBrowser(ViewModel systemContextViewModel, EntityId expandedItemId)
        {
            // Earlier selections are cleared before the target is selected, so they do not stay
            // selected alongside it.
            foreach (var changeElementViewModel in systemContextViewModel.GetSelectedChildren(true))
            {
                changeElementViewModel.IsSelected = false;
            }

            if (systemContextViewModel.TryGetChildViewModel(expandedItemId, out ViewModel expandedChildVm, true))
            {
                expandedChildVm.IsSelected = true;
            }

            // There is nothing to expand when the lookup produced no child view model.
            if (expandedChildVm == null)
            {
                return;
            }

            // Expansion starts at the parent, so the target itself is selected but left as it was.
            expandedChildVm = expandedChildVm.ParentViewModel;

            while (expandedChildVm != null)
            {
                // The climb ends at the root, where the parent is null, or at the first ancestor
                // without a public IsExpanded property, leaving any higher ancestors untouched.
                // SetValue throws if the property has no setter or is not of type bool.
                PropertyInfo isExpandedProperty = expandedChildVm.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty == null)
                {
                    break;
                }

                isExpandedProperty.SetValue(expandedChildVm, true, null);
                expandedChildVm = expandedChildVm.ParentViewModel;
            }
        }

        /// <summary>
        /// Selects and reveals the target without expanding the target itself; the WithChildren
        /// variant below also expands it.
        /// </summary>
        public static void ExpandSelectElementBrowser(ViewModel selectElementDialogModel, EntityId expandedItemId)
        {
            ExpandSelectElementBrowser(selectElementDialogModel, expandedItemId, false);
        }

        public static void ExpandSelectElementBrowserWithChildren(ViewModel selectElementDialogModel, EntityId expandedItemId)
        {
            ExpandSelectElementBrowser(selectElementDialogModel, expandedItemId, true);
        }

        private static void ExpandSelectElementBrowser(ViewModel selectElementDialogModel, EntityId expandedItemId, bool expandExpandedItemChildren)
        {
            if (selectElementDialogModel == null || expandedItemId == null)
            {
                return;
            }

            foreach (var changeElementViewModel in selectElementDialogModel.GetSelectedChildren(true))
            {
                changeElementViewModel.IsSelected = false;
            }

            if (selectElementDialogModel.TryGetChildViewModel(expandedItemId, out ViewModel expandedChildVm, true))
            {
                expandedChildVm.IsSelected = true;
            }

            // The target is expanded only when it is not one of the two dialog types; the
            // null-conditional call skips types that have no IsExpanded property.
            if (expandExpandedItemChildren && expandedChildVm != null && !(expandedChildVm is SelectElementDialogModel) && !(expandedChildVm is SelectElementOrActivityDialogModel))
            {
                var isExpandedProperty = expandedChildVm.GetType().GetProperty("IsExpanded");
                isExpandedProperty?.SetValue(expandedChildVm, true, null);
            }

            // The loop moves to the parent before expanding it, so it expands ancestors up to and
            // including the first dialog type it meets. For target T under P under dialog D, it
            // expands P, then expands D if D has IsExpanded, and exits.
            while (expandedChildVm != null && !(expandedChildVm is SelectElementDialogModel) && !(expandedChildVm is SelectElementOrActivityDialogModel))
            {
                expandedChildVm = expandedChildVm.ParentViewModel;

                var isExpandedProperty = expandedChildVm.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty == null)
                {
                    break;
                }

                isExpandedProperty.SetValue(expandedChildVm, true, null);
            }
        }

        public static void ExpandSelectOrganizationOrProjectBrowser(ViewModel selectElementDialogModel, EntityId expandedItemId)
        {
            if (selectElementDialogModel == null || expandedItemId == null)
            {
                return;
            }

            foreach (var changeElementViewModel in selectElementDialogModel.GetSelectedChildren(true))
            {
                changeElementViewModel.IsSelected = false;
            }

            if (selectElementDialogModel.TryGetChildViewModel(expandedItemId, out ViewModel expandedChildVm, true))
            {
                expandedChildVm.IsSelected = true;
            }

            // This is the same climb as in ExpandSelectElementBrowser, but it ends at a
            // SelectOrganizationOrProjectDialogModel and never expands the target itself.
            while (expandedChildVm != null && !(expandedChildVm is SelectOrganizationOrProjectDialogModel))
            {
                expandedChildVm = expandedChildVm.ParentViewModel;

                var isExpandedProperty = expandedChildVm.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty == null)
                {
                    break;
                }

                isExpandedProperty.SetValue(expandedChildVm, true, null);
            }
        }

        public static void ExpandSelectProjectElementBrowser(ViewModel selectElementDialogModel, EntityId expandedItemId)
        {
            if (selectElementDialogModel == null || expandedItemId == null)
            {
                return;
            }

            foreach (var changeElementViewModel in selectElementDialogModel.GetSelectedChildren(true))
            {
                changeElementViewModel.IsSelected = false;
            }

            if (selectElementDialogModel.TryGetChildViewModel(expandedItemId, out ViewModel expandedChildVm, true))
            {
                expandedChildVm.IsSelected = true;
            }

            // Here the climb ends at a SelectProjectElementBrowserViewModel.
            while (expandedChildVm != null && !(expandedChildVm is SelectProjectElementBrowserViewModel))
            {
                expandedChildVm = expandedChildVm.ParentViewModel;

                var isExpandedProperty = expandedChildVm.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty == null)
                {
                    break;
                }

                isExpandedProperty.SetValue(expandedChildVm, true, null);
            }
        }

        /// <summary>
        /// Takes the target view model itself instead of an id, so no lookup happens and the passed
        /// view model is selected as given.
        /// </summary>
        public static void ExpandSelectElementBrowser(ViewModel selectElementDialogModel, ViewModel selectedViewModel, bool expandExpandedItemChildren)
        {
            if (selectElementDialogModel == null || selectedViewModel == null)
            {
                return;
            }

            foreach (var changeElementViewModel in selectElementDialogModel.GetSelectedChildren(true))
            {
                changeElementViewModel.IsSelected = false;
            }

            selectedViewModel.IsSelected = true;

            if (expandExpandedItemChildren && selectedViewModel != null && !(selectedViewModel is SelectElementDialogModel) && !(selectedViewModel is SelectElementOrActivityDialogModel))
            {
                var isExpandedProperty = selectedViewModel.GetType().GetProperty("IsExpanded");
                isExpandedProperty?.SetValue(selectedViewModel, true, null);
            }

            // The parameter is reassigned during the climb, so from here on selectedViewModel
            // refers to the current ancestor, not to the selected node.
            while (selectedViewModel != null && !(selectedViewModel is SelectElementDialogModel) && !(selectedViewModel is SelectElementOrActivityDialogModel))
            {
                selectedViewModel = selectedViewModel.ParentViewModel;

                var isExpandedProperty = selectedViewModel.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty == null)
                {
                    break;
                }

                isExpandedProperty.SetValue(selectedViewModel, true, null);
            }
        }
    }
}
