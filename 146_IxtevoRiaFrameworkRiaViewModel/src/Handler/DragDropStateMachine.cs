/*
 * Starts drags and gives drag-over cursor feedback for subclasses that decide, item by item, what
 * may be dragged and where it may drop. A left-button preview records the start point and arms
 * dragging, except for presses that start on a scroll viewer, a text box, or a combo box when
 * combo-box drag is disabled. A later move starts the operation through DragDropService once the
 * armed state, left button, drag keys, draggability and distance all agree, then disarms. Right
 * press and Cancel also disarm, and left-button up forgets the start point. DragOver asks
 * AreDroppable and sets the cursor flags.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    /// <summary>
    /// Base class for all drag and drop statemachines.
    /// </summary>
    public abstract class DragDropStateMachine : BaseSemanticStateMachine
    {
        /// <summary>
        /// Null until a left press is recorded and again after left-button up. While it is null,
        /// CursorMovedForMinimumDistance returns false.
        /// </summary>
        private SemanticPoint _startPoint;

        /// <summary>
        /// True only during the StartDragDropOperation call, so a move handled while that call is
        /// still running returns Unhandled instead of starting a second drag.
        /// </summary>
        protected bool IsDragging { get; set; }

        public ViewModel ContainerViewModel { get; protected set; }

        protected bool IsReadyForDragging { get; set; }

        public bool IsDragDisabledOnComboBox { get; set; }

        public virtual bool UseMinDragDelta => false;

        public virtual SemanticModifierKeys DragKeys => SemanticModifierKeys.None;

        public override void Cancel()
        {
            IsReadyForDragging = false;
            base.Cancel();
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // Direct cast: any other parameter type throws InvalidCastException.
            var previewLeftButtonDown = (PreviewLeftButtonDownEventParams)semanticEventParams;
            if (previewLeftButtonDown.OriginalSourceIsComboBox && IsDragDisabledOnComboBox)
            {
                IsReadyForDragging = false;
                return HandlerResponse.Unhandled;
            }
            if (previewLeftButtonDown.OriginalSourceIsScrollViewer)
            {
                IsReadyForDragging = false;
                return HandlerResponse.Unhandled;
            }

            _startPoint = previewLeftButtonDown.SemanticPoint;
            // A press on a text box still records the point and reports handled, but leaves
            // dragging disarmed, so a later move cannot start a drag from it.
            IsReadyForDragging = !previewLeftButtonDown.OriginalSourceIsTextBoxBase;
            return HandlerResponse.HandledAndProcessEvents;
        }

        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            // Uses as but dereferences straight away, so a parameter of any other type fails just
            // as surely as with a cast.
            var mouseParams = semanticEventParams as MouseMoveEventParams;
            var dragViewModels = mouseParams.DragViewModels;
            var semanticPoint = mouseParams.SemanticPoint;
            if (dragViewModels == null) return HandlerResponse.Unhandled;

            if (!IsReadyForDragging || IsDragging || !mouseParams.IsLeftButtonDown || !dragViewModels.Any())
                return HandlerResponse.Unhandled;

            // DragKeys is used as a flags mask: at least one of its bits must be among the pressed
            // modifiers.
            var keysAreCorrect = (DragKeys & mouseParams.SemanticModifierKeys) != 0;
            var itemIsDraggable = AreDraggable(dragViewModels); 
            if (keysAreCorrect && itemIsDraggable)
            {
                if (CursorMovedForMinimumDistance(mouseParams.MinDragDistance, semanticPoint))
                {
                    IsDragging = true;

                    ViewModelService.DragDropService.StartDragDropOperation(dragViewModels, mouseParams.ContainerElement);

                    IsDragging = false;
                    IsReadyForDragging = false;
                    return HandlerResponse.Handled;
                }
                // The keys and items are acceptable but the pointer has not moved far enough yet.
                // The event is reported Handled and stays armed, so later moves keep checking the
                // distance.
                return HandlerResponse.Handled;
            }

            return HandlerResponse.Unhandled;
        }

        protected bool CursorMovedForMinimumDistance(SemanticPoint minDragDistance, SemanticPoint currentPosition)
        {
            if (_startPoint == null) return false;

            // If UseMinDragDelta is false, which is the default, any move after a recorded press
            // counts. Otherwise the move must be strictly greater than the threshold on either
            // axis. Example with start (10,10) and minimum (4,4): (14,12) gives 4 and 2, neither
            // above 4, so false; (15,10) gives 5, so true.
            return !UseMinDragDelta
            || (System.Math.Abs(currentPosition.X - _startPoint.X) > minDragDistance.X)
            || (System.Math.Abs(currentPosition.Y - _startPoint.Y) > minDragDistance.Y);
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseRightButtonDown)]
        public override HandlerResponse PreviewRightButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            IsReadyForDragging = false;
            return HandlerResponse.Unhandled;
        }

        [SemanticEventHandler(SemanticEvents.DragOver)]
        public override HandlerResponse DragOver(BaseSemanticEventParams semanticEventParams)
        {
            var dragOverEventParams = (DragOverEventParams)semanticEventParams;
            if (dragOverEventParams.DragViewModels == null ||
                dragOverEventParams.TargetViewModel == null)
            {
                // Without dragged items or a target, the cursor is adjusted with all three flags
                // false.
                ViewModelService.DragDropService.AdjustDragCursor(false, false, false, dragOverEventParams.EventArgs);
                return HandlerResponse.Unhandled;
            }

            var canDrop = AreDroppable(dragOverEventParams.DragViewModels, dragOverEventParams.TargetViewModel, dragOverEventParams.SemanticModifierKeys);
            // Take-into-structure requires the modifiers to equal exactly one Ctrl flag, while
            // set-as-reference needs any Ctrl together with any Shift. CtrlLeft alone sets only
            // the first. CtrlLeft with ShiftLeft sets only the second. Both flags are passed on
            // whatever canDrop is.
            var isTakeIntoStructureIndicated = dragOverEventParams.SemanticModifierKeys == SemanticModifierKeys.CtrlLeft || dragOverEventParams.SemanticModifierKeys == SemanticModifierKeys.CtrlRight;
            var isSetAsReferenceIndicated = (dragOverEventParams.SemanticModifierKeys & (SemanticModifierKeys.CtrlLeft | SemanticModifierKeys.CtrlRight)) != 0 &&
                                            (dragOverEventParams.SemanticModifierKeys & (SemanticModifierKeys.ShiftLeft | SemanticModifierKeys.ShiftRight)) != 0;
            ViewModelService.DragDropService.AdjustDragCursor(canDrop, isTakeIntoStructureIndicated, isSetAsReferenceIndicated, dragOverEventParams.EventArgs);

            return HandlerResponse.Handled;
        }

        public abstract bool IsDraggable(ViewModel dragViewModel);

        public virtual bool AreDraggable(IEnumerable<ViewModel> dragViewModels)
        {
            return dragViewModels.AllAtLeastOne(vm => IsDraggable(vm));
        }

        public abstract bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys);

        public virtual bool AreDroppable(IEnumerable<ViewModel> dragViewModels, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            return dragViewModels.AllAtLeastOne(vm => IsDroppable(vm, targetViewModel, semanticModifierKeys));
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonUp)]
        public override HandlerResponse PreviewLeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            // After this, no move can pass the distance check until a new press is recorded;
            // IsReadyForDragging keeps its value.
            _startPoint = null;
            return HandlerResponse.HandledAndProcessEvents;
        }

        /// <summary>
        /// The three OriginalSource flags decide whether a press arms dragging.
        /// </summary>
        public class PreviewLeftButtonDownEventParams : BaseSemanticEventParams
        {
            public SemanticPoint SemanticPoint { get; set; }

            public bool OriginalSourceIsTextBoxBase { get; set; }

            public bool OriginalSourceIsScrollViewer { get; set; }

            public bool OriginalSourceIsComboBox { get; set; }
        }

        public class MouseMoveEventParams : BaseSemanticEventParams
        {
            public SemanticPoint SemanticPoint { get; set; }

            /// <summary>
            /// Threshold per axis, compared only when UseMinDragDelta is true.
            /// </summary>
            public SemanticPoint MinDragDistance { get; set; }

            public bool IsLeftButtonDown { get; set; }

            public SemanticModifierKeys SemanticModifierKeys { get; set; }

            public ViewModel ContextViewModel { get; set; }

            public IEnumerable<ViewModel> DragViewModels { get; set; }
        }

        public class DragOverEventParams : BaseSemanticEventParams
        {
            public IEnumerable<ViewModel> DragViewModels { get; set; }

            public string[] DragFiles { get; set; }

            public ViewModel TargetViewModel { get; set; }

            /// <summary>
            /// Passed unchanged to AdjustDragCursor.
            /// </summary>
            public object EventArgs { get; set; }

            public SemanticModifierKeys SemanticModifierKeys { get; set; }
        }

        public class DropEventParams : BaseSemanticEventParams
        {
            public IEnumerable<ViewModel> DragViewModels { get; set; }

            public string[] DragFiles { get; set; }

            public ViewModel TargetViewModel { get; set; }

            public SemanticModifierKeys SemanticModifierKeys { get; set; }

            public SemanticPoint Position { get; set; }
        }

        public class DragInsertionParams
        {
            public object TargetElement { get; set; }

            public object PotentialDropLocation { get; set; }
        }
    }
}
