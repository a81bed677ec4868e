/*
 * Handles copy drops of navigation bar items above or below entries inside a view group,
 * forwarding them to one of two services. CanHandleDrop and ExecuteDropAboveOrBelow both resolve
 * the same context through TryGetDropContextElements. GetTargetViewModel maps the hovered element
 * to a droppable target, HasTargetValidParentViewModel requires that target to sit inside a view
 * group, and GetSupportedDragViewModels filters the dragged items. GetServiceAndOperationIds then
 * picks the core drag-drop service when the target's parent is a pattern view group and the
 * navigation bar service otherwise. The context is recomputed on each call rather than stored.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Defines the possible places a ViewGroupItem can be dropped above or below items within viewgroups.
    /// </summary>
    public class ViewGroupItemDropExtension : ViewModelDropExtension<ViewModel>
    {
        #region Private constants

        /// <summary>
        /// Operation ids for the navigation bar service, used when the target's parent is not a
        /// PatternViewGroupViewModel.
        /// </summary>
        private static readonly string TopicsDropServiceId = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarDragDropService";
        private static readonly string TopicsDropAboveOperationId = "InsertItemAbove";
        private static readonly string TopicsDropBelowOperationId = "InsertItemBelow";

        /// <summary>
        /// Operation ids for the core drag-drop service, used when the target's parent is a
        /// PatternViewGroupViewModel.
        /// </summary>
        private static readonly string PatternDropServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";
        private static readonly string PatternDropAboveOperationId = "InsertElementAbove";
        private static readonly string PatternDropBelowOperationId = "InsertElementBelow";

        #endregion Private constants

        #region Public overridden methods

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only copy drops that are not on an element pass; on-drops and other drop types are
            // rejected before any context is resolved.
            if (dragDropPosition == DragDropLocation.On) {
                return false;
            }
            if (dropType != DragDropType.Copy) {
                return false;
            }
            ViewModel dropTargetViewModel;
            IList<ViewModel> dragViewModels;
            // The resolved target and items are discarded here; the drop methods resolve them
            // again from the same inputs.
            bool result = TryGetDropContextElements(targetViewModel, remainingDragViewModels, out dropTargetViewModel, out dragViewModels);
            return result;
        }

        public override void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Above and below share one path that differs only in the operation id chosen.
            ExecuteDropAboveOrBelow(targetViewModel, ref remainingDragViewModels, true);
        }

        public override void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            ExecuteDropAboveOrBelow(targetViewModel, ref remainingDragViewModels, false);
        }

        private void ExecuteDropAboveOrBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, bool isDropAbove)
        {
            ViewModel dropTargetViewModel;
            IList<ViewModel> dragViewModels;
            bool result = TryGetDropContextElements(targetViewModel, remainingDragViewModels, out dropTargetViewModel, out dragViewModels);
            // Returns without clearing the drag list when no target or no supported item can be
            // resolved.
            if (!result) {
                return;
            }

            string serviceId;
            string operationId;
            // The service is chosen from the resolved drop target's parent, so a wrapped item
            // reads the wrapper's parent.
            GetServiceAndOperationIds(dropTargetViewModel, isDropAbove, out serviceId, out operationId);

            // The resolved target, which may be a wrapper rather than the hovered element, is
            // passed to the service, and the drag list is cleared only after the operation runs.
            ViewModelService.ExecuteOperation(serviceId, operationId, dropTargetViewModel, dragViewModels, new List<ViewModel>(), false);
            remainingDragViewModels.Clear();
        }

        #endregion Public overridden methods

        #region Implicitly inherited methods

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }

        #endregion Implicitly inherited methods

        #region Private methods

        /// <summary>
        /// dragViewModels starts as an empty list so the out value is set even when the target
        /// check fails early. The method succeeds only when a target exists, its parent is a view
        /// group, and at least one dragged item is supported.
        /// </summary>
        private bool TryGetDropContextElements(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, out ViewModel dropTargetViewModel, out IList<ViewModel> dragViewModels)
        {
            dragViewModels = new List<ViewModel>();

            dropTargetViewModel = GetTargetViewModel(targetViewModel);
            if (dropTargetViewModel == null || !HasTargetValidParentViewModel(dropTargetViewModel)) {
                return false;
            }

            dragViewModels = GetSupportedDragViewModels(remainingDragViewModels);
            return dragViewModels.Count > 0;
        }

        private void GetServiceAndOperationIds(ViewModel targetViewModel, bool isDropAbove, out string serviceId, out string operationId)
        {
            // Example: dropping above an item whose parent is a PatternViewGroupViewModel gives
            // the core drag-drop service with InsertElementAbove, while inside a plain view group
            // it gives the navigation bar service with InsertItemAbove.
            if (targetViewModel.ParentViewModel is PatternViewGroupViewModel) {
                serviceId = PatternDropServiceId;
                operationId = isDropAbove ? PatternDropAboveOperationId : PatternDropBelowOperationId;
            }
            else {
                serviceId = TopicsDropServiceId;
                operationId = isDropAbove ? TopicsDropAboveOperationId : TopicsDropBelowOperationId;
            }
        }

        /// <summary>
        /// Unlike the group-level version, this filter can discard items. A wrapped item becomes
        /// its ViewGroupReferenceItemViewModel, a listed item or group type is kept as is, and
        /// anything else is kept only if its entity type is a valid navigation bar type. Example:
        /// [A inside wrapper R, command item C, entity without id] gives [R, C].
        /// </summary>
        private IList<ViewModel> GetSupportedDragViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> dragViewModels = new List<ViewModel>();

            foreach (var remainingDragViewModel in remainingDragViewModels) {
                if (remainingDragViewModel.ParentViewModel is ViewGroupReferenceItemViewModel) {
                    dragViewModels.Add(remainingDragViewModel.ParentViewModel);
                }
                else if (remainingDragViewModel is ViewGroupReferenceTreeItemViewModel ||
                         remainingDragViewModel is ViewGroupCommandItemViewModel ||
                         remainingDragViewModel is ViewGroupLinkItemViewModel ||
                         remainingDragViewModel is ViewGroupPatternItemViewModel ||
                         remainingDragViewModel is ViewGroupSeparatorItemViewModel ||
                         remainingDragViewModel is PatternViewGroupViewModel ||
                         remainingDragViewModel is ViewGroupViewModel) {
                    dragViewModels.Add(remainingDragViewModel);
                }
                else {
                    // A missing EntityId yields a null type id, which excludes the item instead of
                    // throwing.
                    string entityTypeId = remainingDragViewModel.EntityId?.EntityTypeId;
                    if (entityTypeId != null && NavigationBarTypes.ValidNavigationBarTypes.Contains(entityTypeId)) {
                        dragViewModels.Add(remainingDragViewModel);
                    }
                }
            }

            return dragViewModels;
        }

        /// <summary>
        /// Applies the same mapping to the hovered element: a wrapped element gives its wrapper
        /// without checking the wrapper's own type, listed item and group types map to themselves,
        /// and anything else, null included, gives null so no drop is offered.
        /// </summary>
        private ViewModel GetTargetViewModel(ViewModel potentialTargetViewModel)
        {
            if (potentialTargetViewModel == null) {
                return null;
            }

            if (potentialTargetViewModel.ParentViewModel is ViewGroupReferenceItemViewModel) {
                return potentialTargetViewModel.ParentViewModel;
            }

            if (potentialTargetViewModel is ViewGroupReferenceTreeItemViewModel ||
                potentialTargetViewModel is ViewGroupCommandItemViewModel ||
                potentialTargetViewModel is ViewGroupLinkItemViewModel ||
                potentialTargetViewModel is ViewGroupPatternItemViewModel ||
                potentialTargetViewModel is ViewGroupSeparatorItemViewModel ||
                potentialTargetViewModel is PatternViewGroupViewModel ||
                potentialTargetViewModel is ViewGroupViewModel) {
                return potentialTargetViewModel;
            }

            return null;
        }

        /// <summary>
        /// A target whose parent is a navigation bar, such as a top-level group, fails here, so
        /// this extension only places items beside entries inside a view group or pattern view
        /// group.
        /// </summary>
        private bool HasTargetValidParentViewModel(ViewModel dropTargetViewModel)
        {
            var parent = dropTargetViewModel.ParentViewModel;
            if (parent is PatternViewGroupViewModel || parent is ViewGroupViewModel) {
                return true;
            }
            return false;
        }

        #endregion Private methods
    }
}
