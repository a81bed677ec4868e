/*
 * Lets list items be reordered by dragging them above or below a target item; dropping into an
 * item is never offered. DragOver checks, for every dragged view model, whether all of its
 * list-view droppables accept the side of the target under the cursor, then sets the drag cursor
 * and helper. Drop runs the same check again and maps the cursor half to Over or Under. It wraps
 * the move in before/after droppable callbacks, then either renumbers Position properties in
 * memory or runs a named server operation. Both event param classes share the cursor-half flags
 * through IListViewPositionParams, so the location logic serves both handlers.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    using System;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class ListViewDragDropStateMachine : DragDropStateMachine
    {
        /// <summary>
        /// Overrides the base value with false for list views.
        /// </summary>
        public override bool UseMinDragDelta => false;


        #region DragOver

        /// <summary>
        /// Both cursor flags may be false, for example on an item edge; the location then resolves
        /// to None. TargetElement is passed to the drag helper so it can draw the indicator on that
        /// element.
        /// </summary>
        public class ListViewDragOverEventParams : DragOverEventParams, IListViewPositionParams
        {
            public bool IsCursorWithinUpperHalf { get; set; }
            public bool IsCursorWithinLowerHalf { get; set; }
            public object TargetElement { get; set; }
        }

        [SemanticEventHandler(SemanticEvents.DragOver)]
        public override HandlerResponse DragOver(
            BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // A direct cast, so params of any other type throw InvalidCastException here instead
            // of being ignored.
            var eventParams = (ListViewDragOverEventParams)semanticEventParams;
            // With nothing being dragged, the cursor is set to refuse every kind of drop and the
            // helper is left untouched.
            if (eventParams.DragViewModels == null)
            {
                ViewModelService.DragDropService.AdjustDragCursor(false, false, false, eventParams.EventArgs);
                return HandlerResponse.Handled;
            }

            // No item under the cursor: the helper indicator is cleared but the cursor is not
            // adjusted.
            if (eventParams.TargetViewModel == null)
            {
                ViewModelService.DragDropService.UpdateDragHelper(eventParams.ContainerElement, eventParams.TargetElement,
                    TreeViewDropLocation.None);

                return HandlerResponse.Handled;
            }

            // A flat list has no children to drop into, so inner drops are always refused.
            var targetAllowsInnerDrop = false;

            // Sorting is allowed only if every dragged view model passes. All() on an empty
            // sequence is true, so an empty drag set counts as allowed.
            var targetAllowsSorting = IsTargetAllowDropAboveOrBelow(
                eventParams.TargetViewModel, eventParams.DragViewModels, semanticEventParams);

            ViewModelService.DragDropService.AdjustDragCursor(
              targetAllowsSorting, targetAllowsInnerDrop, false, eventParams.EventArgs);

            if (!targetAllowsSorting)
            {
                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, eventParams.TargetElement, TreeViewDropLocation.None);
            }
            else
            {
                // For example, with the cursor over the upper half of a target that accepts it,
                // the helper shows the insertion mark above that target (Over).
                TreeViewDropLocation dropLocation = GetCurrentDropLocation(eventParams, targetAllowsSorting);

                ViewModelService.DragDropService.UpdateDragHelper(
                    eventParams.ContainerElement, eventParams.TargetElement, dropLocation);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// The upper half is tested first, so if both flags were set, Over would win. A refused
        /// sort, or a cursor in neither half, gives None.
        /// </summary>
        private TreeViewDropLocation GetCurrentDropLocation(IListViewPositionParams eventParams, bool targetAllowsSorting)
        {
            if (targetAllowsSorting)
            {
                if (eventParams.IsCursorWithinUpperHalf)
                {
                    return TreeViewDropLocation.Over;
                }

                if (eventParams.IsCursorWithinLowerHalf)
                {
                    return TreeViewDropLocation.Under;
                }
            }

            return TreeViewDropLocation.None;
        }

        private bool IsTargetAllowDropAboveOrBelow(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels,
            BaseSemanticStateMachine.BaseSemanticEventParams eventParams)
        {
            // The params are cast to IListViewPositionParams, which both drag-over and drop params
            // implement.
            return dragViewModels.All((vm) => IsTargetAllowDropAtCursorSide(vm, targetViewModel, (IListViewPositionParams)eventParams));
        }

        private bool IsTargetAllowDropAtCursorSide(ViewModel dragViewModel, ViewModel targetViewModel,
            IListViewPositionParams positionParams)
        {
            if (positionParams.IsCursorWithinUpperHalf)
            {
                // A dragged view model with no list-view droppables passes, since All() over an
                // empty set is true.
                return ListViewDragDropService.GetListViewDroppables(dragViewModel).All(
                    (droppable) => droppable.IsDroppableAbove(dragViewModel, targetViewModel));
            }

            if (positionParams.IsCursorWithinLowerHalf)
            {
                return ListViewDragDropService.GetListViewDroppables(dragViewModel).All(
                    (droppable) => droppable.IsDroppableBelow(dragViewModel, targetViewModel));
            }

            // With the cursor in neither half, either side will do.
            return IsTargetAllowDropAboveOrBelowByExtension(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// Each droppable must accept at least one side, but different droppables may accept
        /// different sides and still pass.
        /// </summary>
        private bool IsTargetAllowDropAboveOrBelowByExtension(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return ListViewDragDropService.GetListViewDroppables(dragViewModel).All(
                (droppable) =>
                    droppable.IsDroppableAbove(dragViewModel, targetViewModel)
                    || droppable.IsDroppableBelow(dragViewModel, targetViewModel));
        }
        #endregion

        #region IsDraggable & IsDroppable

        public override bool IsDraggable(ViewModel dragViewModel)
        {
            // Any view model may start a drag in a list view.
            return true;
        }

        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel,
            SemanticModifierKeys semanticModifierKeys)
        {
            // Always throws; this class decides droppability through IsTargetAllowDropAboveOrBelow
            // instead.
            throw new Exception("Not needed within this event handler.");
        }
        #endregion

        #region Drop

        /// <summary>
        /// ClientSideResort chooses between renumbering in memory and calling the server operation.
        /// AffectedViewModels is the set that the in-memory renumbering reads and rewrites.
        /// </summary>
        public class ListViewDropEventParams : DropEventParams, IListViewPositionParams
        {
            public bool IsCursorWithinUpperHalf { get; set; }
            public bool IsCursorWithinLowerHalf { get; set; }

            public object TargetElement { get; set; }
            public IEnumerable<ViewModel> AffectedViewModels { get; set; }
            public bool ClientSideResort { get; set; }
        }

        [SemanticEventHandler(SemanticEvents.Drop)]
        public override HandlerResponse Drop(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var eventParams = semanticEventParams as ListViewDropEventParams;
            // Permission is recomputed from the drop params' own cursor flags rather than reusing
            // the last drag-over result.
            var targetAllowsSorting = IsTargetAllowDropAboveOrBelow(
                eventParams.TargetViewModel, eventParams.DragViewModels, semanticEventParams);

            var dropLocation = GetCurrentDropLocation(eventParams, targetAllowsSorting);

            // Runs before the switch, so droppables get the before/after pair even when the
            // location is None and nothing moves.
            OnBeforeDrop(eventParams.TargetViewModel, eventParams.DragViewModels);
            try
            {
                switch (dropLocation)
                {
                    case TreeViewDropLocation.Over:
                        DropAbove(eventParams);
                        break;

                    case TreeViewDropLocation.Under:
                        DropBelow(eventParams);
                        break;

                    default:
                        // Reached only for enum values other than the three handled. The finally
                        // block still runs after the throw.
                        throw new Exception($"Unknown {nameof(TreeViewDropLocation)} '{dropLocation}'.");

                    case TreeViewDropLocation.None:
                        // Suspend drop because no valid drop location was found.
                        break;
                }
            }
            finally
            {
                // The finally block pairs every OnBeforeDrop with OnAfterDrop and clears the
                // helper (null element, None), even when a drop method throws.
                OnAfterDrop(eventParams.TargetViewModel, eventParams.DragViewModels);
                ViewModelService.DragDropService.UpdateDragHelper(eventParams.ContainerElement, null,
                    TreeViewDropLocation.None);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Visits each droppable of each dragged view model in order. OnAfterDrop walks the same
        /// order afterwards.
        /// </summary>
        public void OnBeforeDrop(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels)
        {
            foreach (var dragViewModel in dragViewModels)
            {
                foreach (var droppable in ListViewDragDropService.GetListViewDroppables(dragViewModel))
                {
                    droppable.OnBeforeDrop(dragViewModel, targetViewModel);
                }
            }
        }

        public void OnAfterDrop(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels)
        {
            foreach (var dragViewModel in dragViewModels)
            {
                foreach (var droppable in ListViewDragDropService.GetListViewDroppables(dragViewModel))
                {
                    droppable.OnAfterDrop(dragViewModel, targetViewModel);
                }
            }
        }

        /// <summary>
        /// DropAbove and DropBelow only dispatch; the virtual Execute methods below do the actual
        /// move and can be overridden.
        /// </summary>
        private void DropAbove(ListViewDropEventParams eventParams)
        {
            if (eventParams.ClientSideResort)
            {
                ExecuteClientDropAbove(
                    eventParams.TargetViewModel, eventParams.DragViewModels, eventParams.AffectedViewModels);
            }
            else
            {
                ExecuteServerDropAbove(eventParams.TargetViewModel, eventParams.DragViewModels);
            }
        }

        private void DropBelow(ListViewDropEventParams eventParams)
        {
            if (eventParams.ClientSideResort)
            {
                ExecuteClientDropBelow(
                    eventParams.TargetViewModel, eventParams.DragViewModels, eventParams.AffectedViewModels);
            }
            else
            {
                ExecuteServerDropBelow(eventParams.TargetViewModel, eventParams.DragViewModels);
            }
        }

        private long GetPosition(ViewModel viewModel, Dictionary<Type, PropertyInfo> typeToPositionPropertyInfos)
        {
            // The unboxing cast needs Position to be exactly long. A type missing from the
            // dictionary throws KeyNotFoundException.
            return (long)typeToPositionPropertyInfos[viewModel.GetType()].GetValue(viewModel, null);
        }

        private void SetPosition(ViewModel viewModel, long position,
            Dictionary<Type, PropertyInfo> typeToPositionPropertyInfos)
        {
            typeToPositionPropertyInfos[viewModel.GetType()].SetValue(viewModel, position, null);
        }

        private string InsertElementAboveOperationName
        {
            get { return "InsertElementAbove"; }
        }

        private string InsertElementBelowOperationName
        {
            get { return "InsertElementBelow"; }
        }

        /// <summary>
        /// The fully qualified service name and the two operation names above are passed to
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private string ModelServiceName
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService"; }
        }

        /// <summary>
        /// Only the first dragged view model is moved. Example: A1, B2, C3, D4, with D dropped
        /// above B. The target position is 2, so B becomes 3, C becomes 4 and D becomes 5. D is
        /// then set to 2 and the ranks give A1, D2, B3, C4.
        /// </summary>
        protected virtual void ExecuteClientDropAbove(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, IEnumerable<ViewModel> affectedViewModels)
        {
            var typeToPositionPropertyInfos = new Dictionary<Type, PropertyInfo>();
            ViewModel dragViewModel = dragViewModels.FirstOrDefault();
            // If the target or the dragged item is not among the affected view models, the method
            // returns without changing any position.
            if (!affectedViewModels.Contains(targetViewModel) || !affectedViewModels.Contains(dragViewModel))
            {
                return;
            }

            // Caches one Position PropertyInfo per runtime type. Types without a public Position
            // property are skipped here and in every later step.
            foreach (ViewModel viewModel in affectedViewModels)
            {
                Type viewModelType = viewModel.GetType();
                if (!typeToPositionPropertyInfos.ContainsKey(viewModelType))
                {
                    PropertyInfo positionProperty = viewModelType.GetProperty("Position");
                    if (positionProperty != null)
                    {
                        typeToPositionPropertyInfos.Add(viewModelType, positionProperty);
                    }
                }
            }

            // Only the target's type is checked; a dragged item without Position would fail later
            // in SetPosition.
            if (!typeToPositionPropertyInfos.ContainsKey(targetViewModel.GetType()))
            {
                throw new Exception("targetViewModel doesnt possess position");
            }

            long targetPosition = GetPosition(targetViewModel, typeToPositionPropertyInfos);

            foreach (ViewModel viewModel in affectedViewModels)
            {
                if (typeToPositionPropertyInfos.ContainsKey(viewModel.GetType()))
                {
                    long posId = GetPosition(viewModel, typeToPositionPropertyInfos);
                    // Using >= shifts the target itself down by one, which frees its old slot for
                    // the dragged item.
                    if (posId >= targetPosition)
                    {
                        SetPosition(viewModel, posId + 1, typeToPositionPropertyInfos);
                    }
                }
            }

            SetPosition(dragViewModel, targetPosition, typeToPositionPropertyInfos);

            // The final pass compacts positions to 1..n in sorted order, removing the gap left by
            // the dragged item's old slot. ToList fixes the order before any position is
            // rewritten.
            long rankPosition = 1;
            foreach (ViewModel viewModel in
                affectedViewModels
                    .Where(v => typeToPositionPropertyInfos.ContainsKey(v.GetType()))
                    .OrderBy(vm => GetPosition(vm, typeToPositionPropertyInfos))
                    .ToList())
            {
                SetPosition(viewModel, rankPosition++, typeToPositionPropertyInfos);
            }
        }

        /// <summary>
        /// Mirrors the above-drop but inserts after the target. Example: A1, B2, C3, D4, with A
        /// dropped below C. The target position is 3, so only D becomes 5; A is set to 4. Ranking
        /// then gives B1, C2, A3, D4.
        /// </summary>
        protected virtual void ExecuteClientDropBelow(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, IEnumerable<ViewModel> affectedViewModels)
        {
            var typeToPositionPropertyInfos = new Dictionary<Type, PropertyInfo>();
            ViewModel dragViewModel = dragViewModels.FirstOrDefault();
            if (!affectedViewModels.Contains(targetViewModel) || !affectedViewModels.Contains(dragViewModel))
            {
                return;
            }

            foreach (ViewModel viewModel in affectedViewModels)
            {
                Type viewModelType = viewModel.GetType();
                if (!typeToPositionPropertyInfos.ContainsKey(viewModelType))
                {
                    PropertyInfo positionProperty = viewModelType.GetProperty("Position");
                    if (positionProperty != null)
                    {
                        typeToPositionPropertyInfos.Add(viewModelType, positionProperty);
                    }
                }
            }

            if (!typeToPositionPropertyInfos.ContainsKey(targetViewModel.GetType()))
            {
                throw new Exception("targetViewModel doesnt possess position");
            }

            long targetPosition = GetPosition(targetViewModel, typeToPositionPropertyInfos);

            foreach (ViewModel viewModel in affectedViewModels)
            {
                if (typeToPositionPropertyInfos.ContainsKey(viewModel.GetType()))
                {
                    long posId = GetPosition(viewModel, typeToPositionPropertyInfos);
                    // A strict > keeps the target in place and shifts only the items after it,
                    // leaving target + 1 free.
                    if (posId > targetPosition)
                    {
                        SetPosition(viewModel, posId + 1, typeToPositionPropertyInfos);
                    }
                }
            }

            // Slot target + 1 is free after the shift above, so the dragged item cannot tie with
            // another position before ranking.
            SetPosition(dragViewModel, targetPosition + 1, typeToPositionPropertyInfos);

            long rankPosition = 1;
            foreach (ViewModel viewModel in
                affectedViewModels
                    .Where(v => typeToPositionPropertyInfos.ContainsKey(v.GetType()))
                    .OrderBy(vm => GetPosition(vm, typeToPositionPropertyInfos))
                    .ToList())
            {
                SetPosition(viewModel, rankPosition++, typeToPositionPropertyInfos);
            }
        }

        protected virtual void ExecuteServerDropAbove(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels)
        {
            ExecuteServerDrop(targetViewModel, dragViewModels, InsertElementAboveOperationName);
        }

        protected virtual void ExecuteServerDropBelow(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels)
        {
            ExecuteServerDrop(targetViewModel, dragViewModels, InsertElementBelowOperationName);
        }

        /// <summary>
        /// The target's parent view model is added to the list of extra view models to save
        /// alongside the operation. The false and null arguments are passed through unchanged.
        /// </summary>
        private void ExecuteServerDrop(
            ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, string operationName)
        {
            var additionalViewModelsToSave = new List<ViewModel>();
            additionalViewModelsToSave.Add(targetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ModelServiceName, operationName, targetViewModel, dragViewModels,
                additionalViewModelsToSave, false, null);
        }

        #endregion

        #region Common Interfaces

        /// <summary>
        /// Lets GetCurrentDropLocation and the side checks read the cursor flags from both the
        /// drag-over and drop param classes.
        /// </summary>
        internal interface IListViewPositionParams
        {
            bool IsCursorWithinUpperHalf { get; }
            bool IsCursorWithinLowerHalf { get; }
        }

        #endregion
    }
}
