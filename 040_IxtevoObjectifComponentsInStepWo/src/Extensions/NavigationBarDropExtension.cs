/*
 * Handles a drop onto a project or organization navigation bar outside any view group by creating
 * a new private view group for the dragged items. CanHandleDrop accepts any navigation bar target.
 * DropOn resolves the current user id that will own the new group. CreateGroupDialog then shows
 * the group dialog, inserts the group and asks the navigation bar drag-drop service to add the
 * dragged items to it. After the dialog closes, the shared drag list is emptied whether or not the
 * dialog was confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Defines the possible places an item can be dropped on the navigation bar outside viewgroups.
    /// </summary>
    public class NavigationBarDropExtension : ViewModelDropExtension<ViewModel>
    {
        #region Public overridden methods

        /// <summary>
        /// Accepts by target type alone; the position, the drop type and the dragged items are not
        /// inspected here.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return targetViewModel is NavigationBarViewModel || targetViewModel is OrganizationNavigationBarViewModel;
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            EntityId viewGroupOwnerId = null;

            OrganizationNavigationBarViewModel orgaNavigationBarViewModel = targetViewModel as OrganizationNavigationBarViewModel;
            NavigationBarViewModel projectNavigationBarViewModel = targetViewModel as NavigationBarViewModel;
            // The organization bar is checked first and its owner is the current user, while a
            // project bar's owner is the current project user. A null id fails the drop with a
            // localized exception before any dialog opens.
            if (orgaNavigationBarViewModel != null) {
                viewGroupOwnerId = orgaNavigationBarViewModel.CurrentUserId;
                if (viewGroupOwnerId == null) {
                    throw new Exception(LocalizationService.Localize("NavigationBarService_Exception_NotAnOrgUser"));
                }
            }
            else if (projectNavigationBarViewModel != null) {
                viewGroupOwnerId = projectNavigationBarViewModel.CurrentProjectUserId;
                if (viewGroupOwnerId == null) {
                    throw new Exception(LocalizationService.Localize("NavigationBarService_Exception_NotAProjectUser"));
                }
            }
            else {
                // Any other target returns here, leaving the drag list untouched.
                return;
            }

            CreateGroupDialog(targetViewModel, viewGroupOwnerId, remainingDragViewModels);
            // Runs after the dialog closes whatever its result, so a cancelled dialog also
            // consumes the dragged items.
            remainingDragViewModels.Clear();
        }

        #endregion Public overridden methods

        #region Private methods

        /// <summary>
        /// Shows the dialog modally and removes its model from the factory right after, yet the
        /// same instance is still read afterwards to build the inserted group.
        /// </summary>
        private static void CreateGroupDialog(ViewModel targetViewModel, EntityId viewGroupOwnerId, List<ViewModel> remainingDragViewModels)
        {
            ViewGroupDialogModel viewGroupDialogModel = ViewModelService.InitViewModel<ViewGroupDialogModel>(targetViewModel, viewGroupOwnerId);
            bool? result = ViewModelService.ViewService.ShowDialog(viewGroupDialogModel);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel);
            if (result == true) {
                // Groups created here are marked private before insertion into the private view
                // group list. The model returned by the insert replaces the dialog model as the
                // target of the item operation.
                viewGroupDialogModel.IsPrivate = true;
                viewGroupDialogModel = ViewModelService.InsertViewModelAndQueryResult<ViewGroupDialogModel>(targetViewModel, viewGroupDialogModel,
                    "PrivateViewGroups");

                // Wrapped items are replaced by their ViewGroupReferenceItemViewModel parent, but
                // unwrapped items are listed first, so order can change: dragging [A inside
                // wrapper R, B] sends [B, R].
                List<ViewModel> viewModels = new List<ViewModel>();
                viewModels.AddRange(remainingDragViewModels.Where(vm => !(vm.ParentViewModel is ViewGroupReferenceItemViewModel)));
                viewModels.AddRange(remainingDragViewModels.Where(vm => vm.ParentViewModel is ViewGroupReferenceItemViewModel).Select(vm => vm.ParentViewModel));
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarDragDropService", "InsertItemInExistingGroup",
                    viewGroupDialogModel, viewModels, new List<ViewModel>(), false);
            }
        }

        #endregion Private methods

        #region Implicitly inherited methods

        /// <summary>
        /// Returns false for every target, position and drop type.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        #endregion Implicitly inherited methods
    }
}
