/*
 * Handles drops on, above or below a view group by forwarding the dragged items to the navigation
 * bar drag-drop service. CanHandleDrop filters by position and nesting, and each Drop method maps
 * its position to an operation id. ExecuteOperation runs that operation and empties the shared
 * drag list. GetSupportedDragViewModels replaces each item that sits inside a
 * ViewGroupReferenceItemViewModel with that wrapper, so the service receives the wrapper rather
 * than its content.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    public class ViewGroupDropExtension : ViewModelDropExtension<ViewGroupViewModel>
    {
        #region Private constants

        /// <summary>
        /// Service id shared by all three drop positions; only the operation id differs.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarDragDropService";

        #endregion Private constants

        #region Public overridden methods

        public override bool CanHandleDrop(ViewGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Dropping on a group is allowed at any depth. None is rejected, and above or below is
            // rejected for a group whose parent is another view group, so only groups not directly
            // inside another group are reordered here.
            if (dragDropPosition != DragDropLocation.On) {
                if (dragDropPosition == DragDropLocation.None) {
                    return false;
                }
                if (targetViewModel.ParentViewModel is ViewGroupViewModel) {
                    return false;
                }
            }

            // Every dragged item yields exactly one entry, so this is true exactly when the drag
            // list is non-empty.
            return GetSupportedDragViewModels(remainingDragViewModels).Count > 0;
        }

        public override void DropOn(ViewGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            ExecuteOperation(targetViewModel, ref remainingDragViewModels, "InsertItemInExistingGroup");
        }

        public override void DropAbove(ViewGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            ExecuteOperation(targetViewModel, ref remainingDragViewModels, "InsertGroupAbove");
        }

        public override void DropBelow(ViewGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            ExecuteOperation(targetViewModel, ref remainingDragViewModels, "InsertGroupBelow");
        }

        #endregion Public overridden methods

        #region Private methods

        /// <summary>
        /// Returns without clearing the list when nothing is left to drop; otherwise the list is
        /// cleared after the operation runs.
        /// </summary>
        private static void ExecuteOperation(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, string operationId)
        {
            IList<ViewModel> dragViewModels = GetSupportedDragViewModels(remainingDragViewModels);
            if (dragViewModels.Count == 0) {
                return;
            }

            ViewModelService.ExecuteOperation(ServiceId, operationId, targetViewModel, dragViewModels, new List<ViewModel>(), false);
            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Keeps the drag order and maps one to one, never discarding an item: [A inside wrapper R,
        /// B] becomes [R, B].
        /// </summary>
        public static IList<ViewModel> GetSupportedDragViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> dragViewModels = new List<ViewModel>();
            foreach (ViewModel viewModel in remainingDragViewModels) {
                ViewGroupReferenceItemViewModel viewGroupReferenceItemViewModel = viewModel.ParentViewModel as ViewGroupReferenceItemViewModel;
                if (viewGroupReferenceItemViewModel != null) {
                    dragViewModels.Add(viewGroupReferenceItemViewModel);
                }
                else {
                    dragViewModels.Add(viewModel);
                }
            }
            return dragViewModels;
        }

        #endregion Private methods

        #region Implicitly inherited methods

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        #endregion Implicitly inherited methods
    }
}
