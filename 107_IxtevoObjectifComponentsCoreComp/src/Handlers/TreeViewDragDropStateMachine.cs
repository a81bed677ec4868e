/*
 * Runs drag-and-drop inside a tree view on top of the base drag-drop state machine. Semantic
 * events for mouse press, mouse move, drag-over, drop and query-continue arrive as typed parameter
 * objects and are answered with a HandlerResponse. On drag-over and on drop, the same pair of
 * checks asks whether the dragged view models may go onto the target or beside it.
 * GetCurrentDropLocation combines those answers with the cursor's position inside the target row
 * to give On, Over, Under or None. Drag-over only updates the cursor and the drag helper with that
 * location. Drop turns it into a named model-service operation run through
 * ViewModelService.ExecuteOperation, and the drag helper is reset once a drop has been dispatched.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using RiaHandlerExtension = Ixtevo.RiaFramework.RiaViewModel.Handler.HandlerExtension;

    public class TreeViewDragDropStateMachine : DragDropStateMachine {
        #region public types
        /// <summary>
        /// Mouse-press parameters that also carry whether the tree is scrolling, so
        /// PreviewLeftButtonDown can consume the press instead of starting a drag.
        /// </summary>
        public class TreeViewPreviewLeftButtonDownEventParams : PreviewLeftButtonDownEventParams {
            #region public properties
            public bool IsScrolling {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Mouse-move parameters with the same scrolling flag, read by Move to skip the base drag
        /// handling while scrolling.
        /// </summary>
        public class TreeViewMouseMoveEventParams : MouseMoveEventParams {
            #region public properties
            public bool IsScrolling {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Drag-over parameters that carry the cursor-position flags through
        /// ITreeViewPositionParams, so GetCurrentDropLocation can read them the same way it reads
        /// drop parameters.
        /// </summary>
        public class TreeViewDragOverEventParams : DragOverEventParams, ITreeViewPositionParams {
            #region public properties
            public TreeViewSortCriteria CurrentSortCriteria {
                get;
                set;
            }

            public bool IsCursorWithinUpperHalf {
                get;
                set;
            }

            public bool IsCursorWithinLowerHalf {
                get;
                set;
            }

            public bool IsCursorWithinUpperThird {
                get;
                set;
            }

            public bool IsCursorWithinMiddleThird {
                get;
                set;
            }

            public bool IsCursorWithinLowerThird {
                get;
                set;
            }

            public object TargetElement {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Drop parameters with the same position flags as the drag-over parameters, so a drop
        /// resolves its location with the same rules as the preceding drag-over feedback.
        /// </summary>
        public class TreeViewDropEventParams : DropEventParams, ITreeViewPositionParams {
            #region public properties
            public TreeViewSortCriteria CurrentSortCriteria {
                get;
                set;
            }

            public bool IsCursorWithinUpperHalf {
                get;
                set;
            }

            public bool IsCursorWithinLowerHalf {
                get;
                set;
            }

            public bool IsCursorWithinUpperThird {
                get;
                set;
            }

            public bool IsCursorWithinMiddleThird {
                get;
                set;
            }

            public bool IsCursorWithinLowerThird {
                get;
                set;
            }

            public object TargetElement {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// Query-continue parameters whose IsCancel flag makes QueryContinueDrag clear the drag
        /// helper before answering.
        /// </summary>
        public class TreeViewQueryContinueDragEventParams : BaseSemanticEventParams {
            #region public properties
            public bool IsCancel {
                get;
                set;
            }
            #endregion
        }
        #endregion

        #region public properties
        public override bool UseMinDragDelta {
            get {
                return true;
            }
        }
        #endregion

        #region public methods
        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(
            BaseSemanticEventParams semanticEventParams) {
            // The cast throws InvalidCastException if the event arrives with any other parameter
            // type, so the caller must supply the tree-view subclass.
            TreeViewPreviewLeftButtonDownEventParams eventParams =
                (TreeViewPreviewLeftButtonDownEventParams)semanticEventParams;

            // A press while the tree is scrolling is reported as handled and never reaches the
            // base drag logic.
            if (eventParams.IsScrolling) {
                return HandlerResponse.Handled;
            }
            return base.PreviewLeftButtonDown(semanticEventParams);
        }

        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams) {
            TreeViewMouseMoveEventParams eventParams =
                (TreeViewMouseMoveEventParams)semanticEventParams;

            // Movement during scrolling is swallowed the same way, so scrolling cannot turn into a
            // drag.
            if (eventParams.IsScrolling) {
                return HandlerResponse.Handled;
            }
            return base.Move(semanticEventParams);
        }

        [SemanticEventHandler(SemanticEvents.DragOver)]
        public override HandlerResponse DragOver(BaseSemanticEventParams semanticEventParams) {
            TreeViewDragOverEventParams eventParams =
                (TreeViewDragOverEventParams)semanticEventParams;

            // With nothing being dragged, the cursor is set to its not-allowed state with no copy
            // flag, and the whole drag is cancelled.
            if (eventParams.DragViewModels == null) {
                ViewModelService.DragDropService.AdjustDragCursor(
                    false, false, false, eventParams.EventArgs);
                return HandlerResponse.Cancel;
            }
            // Hovering outside any item clears the insertion marker but keeps the drag going.
            if (eventParams.TargetViewModel == null) {
                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, eventParams.TargetElement, TreeViewDropLocation.None);
                return HandlerResponse.HandledReleaseCapture;
            }

            // Both checks run for every dragged view model on each drag-over event, so their cost
            // grows with the number of dragged items.
            bool targetAllowsInserting = IsTargetAllowDropOn(eventParams.TargetViewModel,
                eventParams.DragViewModels, semanticEventParams);
            bool targetAllowsSorting = IsTargetAllowDropAboveOrBelow(eventParams.TargetViewModel,
                eventParams.DragViewModels, semanticEventParams);
            bool isCopyingDrop = IsCopyingDrop();

            // A target accepts the drag if either kind of drop is possible; the exact kind is
            // decided afterwards from the cursor position.
            bool isDropAllowed = targetAllowsInserting || targetAllowsSorting;

            ViewModelService.DragDropService.AdjustDragCursor(isDropAllowed, isCopyingDrop, false, eventParams.EventArgs);

            if (!isDropAllowed) {
                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, eventParams.TargetElement, TreeViewDropLocation.None);
            } else {
                // The location shown here is computed by the same method Drop uses, so the marker
                // matches what a drop at this point will do.
                TreeViewDropLocation droppingAreaPosition = GetCurrentDropLocation(
                    eventParams, targetAllowsSorting, targetAllowsInserting);

                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, eventParams.TargetElement, droppingAreaPosition);
            }
            return HandlerResponse.HandledReleaseCapture;
        }

        /// <summary>
        /// Picks the drop kind from the two permissions and the cursor flags. If both kinds are
        /// allowed, the row is split into thirds: upper gives Over, middle gives On, lower gives
        /// Under. If only inserting is allowed, the whole row gives On; if only sorting is allowed,
        /// the row is split into halves. For example, with sorting only and the cursor in the lower
        /// half, the result is Under.
        /// </summary>
        private TreeViewDropLocation GetCurrentDropLocation(ITreeViewPositionParams eventParams, 
            bool targetAllowsSorting, bool targetAllowsInserting) {
            if (targetAllowsInserting) {
                // If both kinds are allowed but none of the three third-flags is set, control
                // falls through to None.
                if (targetAllowsSorting) {
                    if (eventParams.IsCursorWithinUpperThird) {
                        return TreeViewDropLocation.Over;
                    }
                    if (eventParams.IsCursorWithinMiddleThird) {
                        return TreeViewDropLocation.On;
                    }
                    if (eventParams.IsCursorWithinLowerThird) {
                        return TreeViewDropLocation.Under;
                    }
                } else {
                    return TreeViewDropLocation.On;
                }
            } else if (targetAllowsSorting) {
                if (eventParams.IsCursorWithinUpperHalf) {
                    return TreeViewDropLocation.Over;
                }
                if (eventParams.IsCursorWithinLowerHalf) {
                    return TreeViewDropLocation.Under;
                }
            }
            // Reached when neither kind is allowed, or when no matching position flag is set.
            return TreeViewDropLocation.None;
        }

        public override bool IsDraggable(ViewModel dragViewModel) {
            // everithing is draggable
            return true;
        }

        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel,
            SemanticModifierKeys semanticModifierKeys) {
            throw new Exception("Not needed within this event handler.");
        }

        /// <summary>
        /// Inserting is allowed only as decided by AllAtLeastOne over every dragged view model, so
        /// a single refusing item can block the whole drop.
        /// </summary>
        private bool IsTargetAllowDropOn(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels,
            BaseSemanticEventParams eventParams) {
            return dragViewModels
                .AllAtLeastOne(vm => IsTargetAllowDropOnByExtension(vm, targetViewModel));
        }

        /// <summary>
        /// Uses the same AllAtLeastOne combination over the dragged items as the insert check, here
        /// for placing them beside the target.
        /// </summary>
        private bool IsTargetAllowDropAboveOrBelow(ViewModel targetViewModel,
            IEnumerable<ViewModel> dragViewModels, BaseSemanticEventParams eventParams) {
            return dragViewModels
                .AllAtLeastOne(vm => IsTargetAllowDropAboveOrBelowByExtension(vm, targetViewModel));
        }

        /// <summary>
        /// Decides for one dragged view model whether it may become a child of the target. Entity
        /// ids are compared with EqualsIgnoreVersion, so differing versions of the same entity
        /// still count as the same item.
        /// </summary>
        private bool IsTargetAllowDropOnByExtension(ViewModel dragViewModel,
            ViewModel targetViewModel) {
            if (dragViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId)) {
                // dragViewModel can not be dropped on itself
                return false;
            }
            // The call asks whether the target lies inside the dragged item's own subtree, which
            // would make the item a descendant of itself.
            if (IsParentViewModelOfViewModel(dragViewModel, targetViewModel)) {
                // dragViewModel can not be dropped on targetViewModel, if is already a(n in)direct child of target
                return false;
            }
            // The final answer comes from the droppables registered for the dragged view model,
            // combined with AllAtLeastOne.
            return TreeViewDragDropService.GetTreeViewDroppables(dragViewModel)
                .AllAtLeastOne(droppable => droppable.IsDroppableOn(dragViewModel, targetViewModel));
        }

        /// <summary>
        /// Searches parentViewModel's children for viewModel's entity id; the result of the search
        /// is discarded and only the found or not-found answer is used.
        /// </summary>
        private static bool IsParentViewModelOfViewModel(ViewModel parentViewModel,
            ViewModel viewModel) {
            return parentViewModel.TryGetChildViewModel(viewModel.EntityId, out _, true);
        }

        /// <summary>
        /// A droppable counts as accepting if it allows either above or below; the exact side is
        /// chosen later from the cursor position.
        /// </summary>
        private bool IsTargetAllowDropAboveOrBelowByExtension(ViewModel dragViewModel,
            ViewModel targetViewModel) {
            return TreeViewDragDropService.GetTreeViewDroppables(dragViewModel)
                .AllAtLeastOne(droppable =>
                    droppable.IsDroppableAbove(dragViewModel, targetViewModel) ||
                    droppable.IsDroppableBelow(dragViewModel, targetViewModel));
        }

        /// <summary>
        /// Determines, if the modifier key for copying is pressed.
        /// </summary>
        private bool IsCopyingDrop() {
            return false;
        }

        [SemanticEventHandler(SemanticEvents.Drop)]
        public override HandlerResponse Drop(BaseSemanticEventParams semanticEventParams) {
            // A parameter object of the wrong type cancels the drop rather than throwing, unlike
            // the casts in the other handlers.
            if (!(semanticEventParams is TreeViewDropEventParams eventParams)) {
                return HandlerResponse.Cancel;
            }
            if (eventParams.DragViewModels == null || eventParams.TargetViewModel == null) {
                return HandlerResponse.Cancel;
            }

            // Every target except one specific element-group view model type, matched by its full
            // type name, asks the user to confirm the move first. Declining ends the drop with
            // capture released and nothing changed.
            if (eventParams.TargetViewModel.GetType().FullName != "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel") {
				this.ConfirmMove(eventParams, out bool confirmation);
				if (!confirmation) {
					return HandlerResponse.HandledReleaseCapture;
				}
			}

            // Permissions and location are recomputed from the drop parameters rather than reused
            // from the last drag-over.
            bool targetAllowsInserting = IsTargetAllowDropOn(eventParams.TargetViewModel,
                eventParams.DragViewModels, semanticEventParams);
            bool targetAllowsSorting = IsTargetAllowDropAboveOrBelow(eventParams.TargetViewModel,
                eventParams.DragViewModels, semanticEventParams);
            TreeViewDropLocation droppingAreaPosition =
                GetCurrentDropLocation(eventParams, targetAllowsSorting, targetAllowsInserting);

            // The finally block clears the drag helper even when an operation throws.
            try {
                switch (droppingAreaPosition) {
                    case TreeViewDropLocation.On:
                        DropOnNewParent(semanticEventParams);
                        break;
                    case TreeViewDropLocation.Over:
                        DropAbove(eventParams);
                        break;
                    case TreeViewDropLocation.Under:
                        DropBelow(eventParams);
                        break;
                    case TreeViewDropLocation.None:
                        // nothing to do here
                        break;
                    default:
                        // Reached only by a TreeViewDropLocation value with no case above.
                        throw new Exception(
                            $"Unknown TreeViewDropLocation '{droppingAreaPosition}'.");
                }
            } finally {
                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, null, TreeViewDropLocation.None);
            }

            return HandlerResponse.HandledReleaseCapture;
        }

        [SemanticEventHandler(SemanticEvents.QueryContinueDrag)]
        public override HandlerResponse QueryContinueDrag(BaseSemanticEventParams semanticEventParams) {
            TreeViewQueryContinueDragEventParams eventParams =
                (TreeViewQueryContinueDragEventParams)semanticEventParams;

            // When the drag is cancelled, the marker is cleared before the handler answers.
            if (eventParams.IsCancel) {
                ViewModelService.DragDropService.UpdateDragHelper(
                    semanticEventParams.ContainerElement, null, TreeViewDropLocation.None);
                return HandlerResponse.Cancel;
            }
            return HandlerResponse.Cancel;
        }

        /// <summary>
        /// Handles an On drop. It casts to the base DropEventParams, so any drop parameter type is
        /// accepted here.
        /// </summary>
        public HandlerResponse DropOnNewParent(BaseSemanticEventParams semanticEventParams) {
            DropEventParams eventParams = (DropEventParams)semanticEventParams;

            // The drop does nothing if any dragged item is the target itself (as compared by ==),
            // or if the target already owns it and neither Ctrl nor Alt is pressed. Re-parenting
            // to the current owner only goes ahead as a copy.
            if (eventParams.DragViewModels.Any(dragViewModel =>
                    eventParams.TargetViewModel == dragViewModel ||
                    (eventParams.TargetViewModel.EntityId == dragViewModel.OwnerEntityId &&
                    eventParams.SemanticModifierKeys != SemanticModifierKeys.IsCtrl &&
                    eventParams.SemanticModifierKeys != SemanticModifierKeys.IsAlt))) {
                return HandlerResponse.Cancel; // nothing to do here
            }

            // The modifier is compared for equality, so a move happens unless the keys are exactly
            // Ctrl or exactly Alt, and either of those leads to a copy.
            if (eventParams.SemanticModifierKeys != SemanticModifierKeys.IsAlt &&
                    eventParams.SemanticModifierKeys != SemanticModifierKeys.IsCtrl) {
                MoveDragViewModels(eventParams);
            } else {
                CopyDragViewModels(eventParams);
            }
            return HandlerResponse.HandledReleaseCapture;
        }

        /// <summary>
        /// Shows a localized yes/no question owned by the container element and returns the user's
        /// answer through the out parameter.
        /// </summary>
        private void ConfirmMove(DropEventParams dropEventParams, out bool confirmation) {
            confirmation = ViewModelService.ViewService
				.Confirm(LocalizationService.Localize("DragDropStateMachine_Move_ConfirmQuestion"), 
				LocalizationService.Localize("DragDropStateMachine_Move_ConfirmCaption"), 
				dropEventParams.ContainerElement);
        }

        /// <summary>
        /// Builds the list of selected view models as the target followed by each dragged item's
        /// parent. Two items dragged from the same parent add that parent twice.
        /// </summary>
        private void MoveDragViewModels(DropEventParams eventParams) {
            List<ViewModel> selectedViewModels = new List<ViewModel>();
            selectedViewModels.Add(eventParams.TargetViewModel);
            selectedViewModels.AddRange(
                eventParams.DragViewModels.Select(dragViewModel => dragViewModel.ParentViewModel));
            // The element-group type skips the move operation and calls a named operation on a
            // replication service instead, passing a new empty list where the other branch passes
            // the selection list.
            if (eventParams.TargetViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel") {
                List<ViewModel> mockViewModels = new List<ViewModel>();
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService", "CheckNewReferencesForElementGroup", eventParams.TargetViewModel, eventParams.DragViewModels, mockViewModels);
            } else {
                ViewModelService.ExecuteOperation(ModelServiceName, MoveOperationName,
				    eventParams.TargetViewModel, eventParams.DragViewModels, selectedViewModels);
            }
        }

        /// <summary>
        /// Same argument layout as a move, including target plus parents, but dispatched to the
        /// copy operation.
        /// </summary>
        private void CopyDragViewModels(DropEventParams eventParams) {
            List<ViewModel> selectedViewModels = new List<ViewModel>();
            selectedViewModels.Add(eventParams.TargetViewModel);
            selectedViewModels.AddRange(
                eventParams.DragViewModels.Select(dragViewModel => dragViewModel.ParentViewModel));

            ViewModelService.ExecuteOperation(ModelServiceName, CopyOperationName,
                eventParams.TargetViewModel, eventParams.DragViewModels, selectedViewModels);
        }

        /// <summary>
        /// Inserting beside the target changes the target's parent, so only that parent goes into
        /// the selection list.
        /// </summary>
        private void DropAbove(DropEventParams eventParams) {
            List<ViewModel> selectedViewModels = new List<ViewModel>();
            selectedViewModels.Add(eventParams.TargetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ModelServiceName, InsertElementAboveOperationName,
                eventParams.TargetViewModel, eventParams.DragViewModels, selectedViewModels);
        }

        /// <summary>
        /// Mirrors DropAbove with the below operation; the selection list again holds only the
        /// target's parent.
        /// </summary>
        private void DropBelow(DropEventParams eventParams) {
            List<ViewModel> selectedViewModels = new List<ViewModel>();
            selectedViewModels.Add(eventParams.TargetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ModelServiceName, InsertElementBelowOperationName,
                eventParams.TargetViewModel, eventParams.DragViewModels, selectedViewModels);
        }
        #endregion

        #region non-public properties
        /// <summary>
        /// The operation names below are looked up by string on the model service named by
        /// ModelServiceName, so they must match the operation names that service exposes.
        /// </summary>
        private string InsertElementAboveOperationName
        {
            get
            {
                return "InsertElementAbove";
            }
        }

        private string InsertElementBelowOperationName
        {
            get
            {
                return "InsertElementBelow";
            }
        }
        
        private string CopyOperationName
        {
            get
            {
                return "CopyEntity";
            }
        }

        private string MoveOperationName
        {
            get
            {
                return "MoveEntity";
            }
        }

        /// <summary>
        /// Full name of the service that ExecuteOperation resolves for the move, copy and insert
        /// operations.
        /// </summary>
        private string ModelServiceName
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";
            }
        }
        #endregion

        #region internal types
        /// <summary>
        /// Gives GetCurrentDropLocation one read-only view of the cursor position that both the
        /// drag-over and the drop parameter classes provide.
        /// </summary>
        internal interface ITreeViewPositionParams {
            #region internal properties
            TreeViewSortCriteria CurrentSortCriteria {
                get;
            }

            bool IsCursorWithinUpperHalf {
                get;
            }

            bool IsCursorWithinLowerHalf {
                get;
            }

            bool IsCursorWithinUpperThird {
                get;
            }

            bool IsCursorWithinMiddleThird {
                get;
            }

            bool IsCursorWithinLowerThird {
                get;
            }
            #endregion
        }
        #endregion
    }
}
