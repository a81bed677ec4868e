namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;


    /// <summary>
    /// In a drag & drop operations, the user drags one element (drag source)
    /// and drops it over on another element (drop target).
    /// The types of elements are identified with a ViewModel.
    /// <para />
    /// In between there is "semantic" event processing similar to the WPF routed event
    /// processing. In addition to the <see cref="ViewModelHandler">ViewModel Handler</see>
    /// there are three semantic handlers of interest with respect to drag & drop.
    /// This class is interested in the events listed below (see also
    /// RiaEasyAccessScopeSurface.DefaultClientSurface and
    /// ClientSurfaceManager.DefaultSemanticEventMap of the Core.Component
    /// and ensure to extend these accordingly in YourProduct etc.):
    /// <list type="">
    /// <item><c>SemanticEvents.PreviewLeftButtonDown ⇒ PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)</c></item>
    ///    Typically translated from WPF preview events like TreeView.PreviewMouseDown event etc.
    ///    This event indicates "ready for drag".
    /// <item><c>SemanticEvents.DragEnter ⇒ PreviewMove(BaseSemanticEventParams semanticEventParams)</c></item>
    ///    Typically translated from WPF preview events like TreeView.PreviewMouseMove event etc.
    ///    This event indicates the start of the drag operation. In the production code we
    ///    typically start the drag operation with the call
    ///    <c>ViewModelService.DragDropService.StartDragDropOperation(selectedTreaceableObjectViews, args.ContainerElement);</c>
    ///    from this event.
    /// <item><c>SemanticEvents.MouseMove ⇒ Move(BaseSemanticEventParams semanticEventParams)</c></item> (not needed in this class so we ignore it.)
    ///    Typically translated from WPF preview events like TreeView.MouseMove event etc.
    /// <item><c>SemanticEvents.DragOver ⇒ DragOver(BaseSemanticEventParams semanticEventParams)</c></item>
    ///    Typically translated from the WPF DragEventArgs.DragOver event.
    /// <item><c>SemanticEvents.DragLeave ⇒ DragLeave(BaseSemanticEventParams semanticEventParams)</c></item>
    ///    Typically translated from the WPF DragEventArgs.DragLeave event.
    /// <item><c>SemanticEvents.Drop ⇒ DropCompleted(BaseSemanticEventParams semanticEventParams)</c></item>
    ///    Typically translated from WPF DragEventArgs.Drop event.
    /// </list>
    /// In this class we're only interested in the semantic event parameters
    /// of type <see cref="DragDropStateMachine.DragOverEventParams">DragOverEventParams</see>
    /// and <see cref="DragDropStateMachine.DropEventParams">DropEventParams</see>.
    /// They contain the relevant information needed to decide which action to take in case
    /// of drag over and drop events.
    /// </summary>
    public class ExtendableDragDropStateMachine : DragDropStateMachine
    {
        /// <summary>
        /// In order to decide if we can start a drag operation the target object is evaluated.
        /// It is only to be dragged if it exposes an <see cref="IViewModelDroppable"/> interface.
        /// </summary>
        public bool OnlyUseDragViewModel { get; set; }

        /// <summary>
        /// Specifies whether the CTRL key can be used to create a copy of the dropped
        /// <see cref="ViewModel">ViewModels</see>.
        /// <para />
        /// Default: false.
        /// </summary>
        public bool AllowCopy { get; set; }

        /// <summary>
        /// Specifies whether you can drag and drop <see cref="ViewModel">ViewModels</see>
        /// in the Tree.
        /// <para />
        /// Default: true.
        /// </summary>
        public bool AllowLink { get; set; }

        /// <summary>
        /// Specifies whether you can drag <see cref="ViewModel">ViewModels</see> in the Tree.
        /// <para />
        /// Default: true.
        /// </summary>
        public bool AllowDrag { get; set; }

        /// <summary>
        /// Ctor.
        /// </summary>
        public ExtendableDragDropStateMachine()
        {
            // AllowCopy and AllowLink are left at false here, so GetDragDropType yields Move until
            // a caller enables them; the AllowLink summary says true by default, but this
            // constructor does not set it.
            this.AllowDrag = true;
        }

        /// <summary>
        /// Overridden in order to reduce the threshold until the Drag operation is started.
        /// </summary>
        public override bool UseMinDragDelta => true;

        /// <summary>
        /// Handles the <see cref="ViewModelEventNames.PreviewLeftButtonDown"/> event.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.HandledAndProcessEvents"/> if <see cref="ViewPreviewLeftButtonDownEventParams.IsScrolling"/> or the base implementation's response.</returns>
        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // A press on a scroll bar or a similar control must not arm the drag. The base method
            // is skipped here, so IsReadyForDragging is not set by this press.
            if (((ViewPreviewLeftButtonDownEventParams)semanticEventParams).IsScrolling)
            {
                return HandlerResponse.HandledAndProcessEvents;
            }

            return base.PreviewLeftButtonDown(semanticEventParams);
        }

        /// <summary>
        /// Handles the preview mouse move event and starts the drag operation if conditions are met.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.NotHandled"/>.</returns>
        [SemanticEventHandler(SemanticEvents.DragEnter, SemanticEvents.PreviewMouseMove)]
        public override HandlerResponse PreviewMove(BaseSemanticEventParams semanticEventParams)
        {
            ViewMouseMoveEventParams args = (ViewMouseMoveEventParams)semanticEventParams;
            // This returns before any drag preparation. A mouse move that comes from scrolling
            // never starts a drag, and other handlers may still react because the response is only
            // partially handled.
            if (args.IsScrolling)
            {
                return HandlerResponse.HandledAndProcessEvents;
            }

            var currentPoint = args.SemanticPoint;

            // Check if we can select the object otherwise use the detail view.
            var draggedViewModels = new List<ViewModel>();
            // With OnlyUseDragViewModel set, the selection passed in DragViewModels is ignored and
            // only the context ViewModel can be dragged.
            if (args.DragViewModels != null && !OnlyUseDragViewModel)
            {
                draggedViewModels.AddRange(args.DragViewModels.ToList());
            }

            // The context ViewModel is only a fallback when no DragViewModels were given or
            // OnlyUseDragViewModel skipped them. It must also pass IsViewModelDraggable for the
            // drag type chosen by the modifier keys right now, so holding Ctrl can change the
            // answer.
            if (draggedViewModels.Count == 0 && (args.ContextViewModel != null) && IsViewModelDraggable(args.ContextViewModel, GetDragDropType(args.SemanticModifierKeys)))
            {
                draggedViewModels.Add(args.ContextViewModel);
            }

            // Prepare and start the drag operation.
            if (AllowDrag && this.IsReadyForDragging && !this.IsDragging && args.IsLeftButtonDown && draggedViewModels.Any())
            {
                // The drag only starts if at least one of the configured DragKeys is in the
                // current modifier state. If DragKeys holds no flags, no drag can ever start.
                bool dragOperationAreAllowed = (this.DragKeys & args.SemanticModifierKeys) != 0;
                bool areDraggable = this.AreDraggable(draggedViewModels);

                if (dragOperationAreAllowed && areDraggable)
                {
                    if (this.CursorMovedForMinimumDistance(args.MinDragDistance, currentPoint))
                    {
                        this.IsDragging = true;

                        try
                        {
                            // StartDragDropOperation is expected to return only when the drag
                            // ends, so the finally block runs after the drop or cancel. Distinct
                            // drops duplicates, since the same ViewModel may reach the list twice.
                            ViewModelService.DragDropService.StartDragDropOperation(draggedViewModels.Distinct(), args.ContainerElement);
                        }
                        finally
                        {
                            // Hides the Drag Helper window without waiting for the DefaultEasyAccessScope
                            // to do this.
                            UpdateDragDropState(args.ContainerElement, null, ViewDropLocation.On);
                            // The On call just before this one and this None call both go to
                            // UpdateDragHelper with a null target; the helper ends in the None
                            // state whatever state the finished drag left it in.
                            UpdateDragDropState(args.ContainerElement, null, ViewDropLocation.None);

                            // Both flags are reset even when the operation throws; otherwise
                            // IsDragging would stay true and block every later drag, and
                            // IsReadyForDragging would let a drag start without a fresh left
                            // button press.
                            this.IsDragging = false;
                            this.IsReadyForDragging = false;
                        }
                    }

                    // Handled is returned even while the cursor has not yet moved far enough. The
                    // mouse move is then consumed without starting the drag, so other handlers do
                    // not react to the start of a drag gesture.
                    return HandlerResponse.Handled;
                }
            }

            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Handles the <see cref="ViewModelEventNames.MouseMove"/> event.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.NotHandled"/>.</returns>
        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Checks the <paramref name="dragViewModel"/> to be draggable by all
        /// registered implementations of the <see cref="IViewModelDroppable"/> interface.
        /// </summary>
        /// <param name="dragViewModel">A specific instance.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>True if any and all registered extensions approve, false else.</returns>
        public static bool IsViewModelDraggable(ViewModel dragViewModel, DragDropType dropType)
        {
            // An extension only counts if it allows the operation type and also accepts the
            // ViewModel. With no registered droppables, Any returns false, so the ViewModel is not
            // draggable.
            IEnumerable<IViewModelDroppable> droppables = dragViewModel.GetViewModelDroppables();

            switch (dropType)
            {
                case DragDropType.Copy:

                    // Copy needs an extension that has IsCopyAllowed and also accepts this
                    // ViewModel. A different extension that accepts it without allowing copy does
                    // not count.
                    return droppables.Any(droppable => droppable.IsCopyAllowed && droppable.IsDraggable(dragViewModel, dropType));

                case DragDropType.Link:

                    return droppables.Any(droppable => droppable.IsLinkAllowed && droppable.IsDraggable(dragViewModel, dropType));

                default:

                    // Move and every other type only ask IsDraggable; no per-type flag is checked.
                    return droppables.Any(droppable => droppable.IsDraggable(dragViewModel, dropType));
            }
        }

        /// <summary>
        /// Handles the drag-over event, processes the <see cref="ViewDragOverEventParams"/> args.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.NotHandled"/> if there is no target or no objects to drag over, <see cref="HandlerResponse.Handled"/> else.</returns>
        [SemanticEventHandler(SemanticEvents.DragOver)]
        public override HandlerResponse DragOver(BaseSemanticEventParams semanticEventParams)
        {
            var args = (ViewDragOverEventParams)semanticEventParams;

            // Check mouse position and show drag helper popup
            if ((args.TargetViewModel == null) || (args.DragViewModels == null && args.DragFiles == null))
            {
                // The three false values show the "no drop" cursor, so a drag over empty space
                // never shows a copy or link cursor.
                ViewModelService.DragDropService.AdjustDragCursor(false, false, false, args.EventArgs);
                UpdateDragDropState(args.ContainerElement, args.TargetElement, ViewDropLocation.None);

                return HandlerResponse.Unhandled;
            }

            var targetAllowsOnDrop = false;
            var targetAllowsSortDrop = false;

            var dropType = GetDragDropType(args.SemanticModifierKeys);

            // ViewModels win over files. When both are present, the files are never checked during
            // drag over, and Drop and DropOn do the same.
            if (args.DragViewModels != null && args.DragViewModels.Any())
            {
                targetAllowsOnDrop = this.IsViewModelAllowDropOn(args.TargetViewModel, args.DragViewModels, dropType);
                targetAllowsSortDrop = this.IsViewModelAllowDropAboveOrBelow(args.TargetViewModel, args.DragViewModels, dropType);
            }
            else if (args.DragFiles != null && args.DragFiles.Any())
            {
                targetAllowsOnDrop = this.IsFileAllowDropOn(args.TargetViewModel, args.DragFiles, dropType);
                targetAllowsSortDrop = this.IsFileAllowDropAboveOrBelow(args.TargetViewModel, args.DragFiles, dropType);
            }

            // One of the two permissions is enough to show an allowing cursor. The exact marker
            // then depends on where the cursor is inside the target, worked out by
            // GetCurrentDropLocation.
            var targetAllowsDrop = targetAllowsOnDrop || targetAllowsSortDrop;

            ViewModelService.DragDropService.AdjustDragCursor(targetAllowsDrop, dropType == DragDropType.Copy, dropType == DragDropType.Link, args.EventArgs);

            if (!targetAllowsDrop)
            {
                UpdateDragDropState(args.ContainerElement, args.TargetElement, ViewDropLocation.None);
                return HandlerResponse.Handled;
            }

            // The location is worked out again on every drag over, so the marker follows the
            // cursor between the thirds or halves of the target row.
            ViewDropLocation location = GetCurrentDropLocation(args, targetAllowsSortDrop, targetAllowsOnDrop);
            UpdateDragDropState(args.ContainerElement, args.TargetElement, location);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Handles the drag leave event.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.Handled"/>.</returns>
        [SemanticEventHandler(SemanticEvents.DragLeave)]
        public override HandlerResponse DragLeave(BaseSemanticEventParams semanticEventParams)
        {
            var args = (ViewDragLeaveEventParams)semanticEventParams;
            UpdateDragDropState(args.ContainerElement, args.TargetElement, ViewDropLocation.None);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Precedence: with both On and sorting allowed, the row is split into thirds as
        /// Over/On/Under. With only sorting, it is split into halves as Over/Under. With only On,
        /// the whole row is On. If none of the position flags is set, the result is None, and Drop
        /// then does nothing.
        /// </summary>
        private static ViewDropLocation GetCurrentDropLocation(IViewPositionParams eventParams, bool targetAllowsSorting, bool targetAllowsInserting)
        {
            if (targetAllowsInserting)
            {
                if (targetAllowsSorting)
                {
                    // a valid drop target allows dropping to be the first, second or third(last) element
                    if (eventParams.IsCursorWithinUpperThird)
                    {
                        // Over means above the target, so the dropped items come before it.
                        return ViewDropLocation.Over;
                    }
                    else if (eventParams.IsCursorWithinMiddleThird)
                    {
                        return ViewDropLocation.On;
                    }
                    else if (eventParams.IsCursorWithinLowerThird)
                    {
                        return ViewDropLocation.Under;
                    }
                }
                else
                {
                    // a valid drop target allows only dropping On
                    return ViewDropLocation.On;
                }
            }
            else
            {
                // Without On, the middle of the row is shared out between the two halves. This way
                // a sortable target never gives a "dead" zone.
                if (targetAllowsSorting)
                {
                    // a valid drop target allows dropping to be the first or second(last) element
                    if (eventParams.IsCursorWithinUpperHalf)
                    {
                        return ViewDropLocation.Over;
                    }
                    else if (eventParams.IsCursorWithinLowerHalf)
                    {
                        return ViewDropLocation.Under;
                    }
                }
            }

            // None is also returned when no position flag matched, for example if the event params
            // leave all of them false.
            return ViewDropLocation.None;
        }

        /// <summary>
        /// A real implementation will iterate over the <paramref name="dragViewModel"/>
        /// and check them.
        /// <para />
        /// This implementation cannot do this because the
        /// <see cref="DragDropStateMachine.OnPreviewMouseMove(BaseSemanticEventParams)"/>
        /// method does not pass the target ViewModel. As Semantic Event Handlers do not have
        /// to implement the IDroppable interface themselves, the must provide their own
        /// checking mechanisms. This implementation approves everything to be dragged.
        /// </summary>
        /// <param name="dragViewModel">Object to be checked.</param>
        /// <returns>Approval.</returns>
        public override bool IsDraggable(ViewModel dragViewModel)
        {
            // Approving everything here is only safe because PreviewMove filters with
            // IsViewModelDraggable before AreDraggable is reached.
            return true;
        }

        /// <summary>
        /// This method is not used in the context of this
        /// <see cref="BaseSemanticStateMachine{TEventParams}"/> and hence throws an
        /// exception if it is called.
        /// </summary>
        /// <param name="dragViewModel">Source.</param>
        /// <param name="targetViewModel">Target.</param>
        /// <param name="semanticModifierKeys">Addition keys as user input.</param>
        /// <returns>Nothing.</returns>
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            // Drop permission is asked of the target's extensions through IsViewModelAllowDropOn
            // and IsViewModelAllowDropAboveOrBelow, not through this base hook. Any base path that
            // calls this method will get the exception.
            throw new Exception("Not needed within this event handler.");
        }

        /// <summary>
        /// Determines if the <paramref name="dragViewModels"/> can be
        /// dropped on the <paramref name="targetViewModel"/>.
        /// </summary>
        /// <param name="targetViewModel">Target.</param>
        /// <param name="dragViewModels">Source.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>Check result.</returns>
        protected virtual bool IsViewModelAllowDropOn(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, DragDropType dropType)
        {
            return targetViewModel.IsViewModelAllowDropOn(dragViewModels, dropType);
        }

        private bool IsViewModelAllowDropAboveOrBelow(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, DragDropType dropType)
        {
            return targetViewModel.IsViewModelAllowDropAboveOrBelow(dragViewModels, dropType);
        }

        /// <summary>
        /// Determines if the <paramref name="dragViewModel"/> can be
        /// dropped on the <paramref name="targetViewModel"/>.
        /// </summary>
        /// <param name="targetViewModel">Target.</param>
        /// <param name="dragViewModel">Source.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <param name="isMultiDrop">Indicates whether multiple nodes are dropped at once.</param>
        /// <returns>True if at all, false else.</returns>
        protected virtual bool IsViewModelAllowDropOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType, bool isMultiDrop)
        {
            return dragViewModel.IsViewModelAllowDropOn(targetViewModel, dropType, isMultiDrop);
        }

        /// <summary>
        /// Determines if the <paramref name="dragViewModel"/> can be
        /// dropped on the <paramref name="targetViewModel"/>.
        /// </summary>
        /// <param name="targetViewModel">Target.</param>
        /// <param name="dragViewModel">Source.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>True if at all, false else.</returns>
        protected virtual bool IsViewModelAllowDropAboveOrBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return dragViewModel.IsViewModelAllowDropAboveOrBelow(targetViewModel, dropType);
        }

        /// <summary>
        /// Determines if the <paramref name="files"/> can be dropped on the <paramref name="targetViewModel"/>.
        /// </summary>
        /// <param name="targetViewModel">Target.</param>
        /// <param name="files">Source.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>True if at all, false else.</returns>
        protected virtual bool IsFileAllowDropOn(ViewModel targetViewModel, string[] files, DragDropType dropType)
        {
            // Files can only be moved. With Ctrl or Ctrl+Alt held, the file drop is refused, even
            // though copy or link is allowed for ViewModels.
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            // AllAtLeastOne is used here instead of All; going by its name, an empty array would
            // not approve the drop, while DragOver only gets here with at least one file anyway.
            return files.AllAtLeastOne(@file => this.IsFileAllowDropOn(targetViewModel, @file, dropType));
        }

        private bool IsFileAllowDropAboveOrBelow(ViewModel targetViewModel, string[] files, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            return files.AllAtLeastOne(@file => this.IsFileAllowDropAboveOrBelow(targetViewModel, @file, dropType));
        }

        /// <summary>
        /// Determines if a file can be dropped on the <paramref name="targetViewModel"/>.
        /// <para />
        /// Calls the extension point <see cref="IFileDroppable.IsDroppableOn"/>.
        /// </summary>
        /// <param name="targetViewModel">Target ViewModel.</param>
        /// <param name="file">File to be dropped.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>True if any and all are approved.</returns>
        protected virtual bool IsFileAllowDropOn(ViewModel targetViewModel, string @file, DragDropType dropType)
        {
            var droppables = targetViewModel.GetFileDroppables();
            // The dropType is not passed on to the extensions; the Move restriction in the array
            // overload is the only type check for files.
            return droppables.Any(droppable => droppable.IsDroppableOn(targetViewModel, @file));
        }

        /// <summary>
        /// Determines if a file can be dropped on the <paramref name="targetViewModel"/>.
        /// <para />
        /// Calls the extension point <see cref="IFileDroppable.IsDroppableAbove"/>.
        /// </summary>
        /// <param name="targetViewModel">Target ViewModel.</param>
        /// <param name="file">File to be dropped.</param>
        /// <param name="dropType">Drag & drop operation to be determined.</param>
        /// <returns>True if any and all are approved.</returns>
        protected virtual bool IsFileAllowDropAboveOrBelow(ViewModel targetViewModel, string @file, DragDropType dropType)
        {
            var droppables = targetViewModel.GetFileDroppables();
            // One extension allowing either above or below is enough for sorting. The actual side
            // is chosen later from the cursor half, so an extension may then be asked for a side
            // it did not approve.
            return droppables.Any(droppable => droppable.IsDroppableBelow(targetViewModel, @file) || droppable.IsDroppableAbove(targetViewModel, @file));
        }

        /// <summary>
        /// Handles the drop event, processes the <see cref="DragDropStateMachine.DropEventParams"/> args.
        /// </summary>
        /// <param name="semanticEventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.NotHandled"/> if there is no target or no objects to drop over, <see cref="HandlerResponse.Handled"/> else.</returns>
        [SemanticEventHandler(SemanticEvents.Drop)]
        public override HandlerResponse Drop(BaseSemanticEventParams semanticEventParams)
        {
            // The as cast gives null for a params object of any other type, and then the next
            // access to args throws NullReferenceException. A target ViewModel is taken as given
            // here, while DragOver checks for null.
            var args = semanticEventParams as ViewDropEventParams;

            var targetAllowsOnDrop = false;
            var targetAllowsSortDrop = false;

            // The rules are checked again with the modifier state at drop time, because the keys
            // may have changed since the last drag over.
            var dropType = GetDragDropType(args.SemanticModifierKeys);

            if (args.DragViewModels != null && args.DragViewModels.Any())
            {
                targetAllowsOnDrop = this.IsViewModelAllowDropOn(args.TargetViewModel, args.DragViewModels, dropType);
                targetAllowsSortDrop = this.IsViewModelAllowDropAboveOrBelow(args.TargetViewModel, args.DragViewModels, dropType);
            }
            else if (args.DragFiles != null && args.DragFiles.Any())
            {
                targetAllowsOnDrop = this.IsFileAllowDropOn(args.TargetViewModel, args.DragFiles, dropType);
                targetAllowsSortDrop = this.IsFileAllowDropAboveOrBelow(args.TargetViewModel, args.DragFiles, dropType);
            }

            // The location is worked out again from the drop params instead of reusing the marker,
            // so what is shown and what happens can only differ if the position flags differ.
            ViewDropLocation location = GetCurrentDropLocation(args, targetAllowsSortDrop, targetAllowsOnDrop);
            try
            {
                switch (location)
                {
                    case ViewDropLocation.On:
                        this.DropOn(args);
                        break;

                    case ViewDropLocation.Over:
                        this.DropAbove(args);
                        break;

                    case ViewDropLocation.Under:
                        this.DropBelow(args);
                        break;

                    case ViewDropLocation.None:
                        break;

                    default:
                        // None is a valid result; only a value added to the enum later would reach
                        // this line.
                        throw new Exception($"Unknown ViewDropLocation '{location}'.");
                }
            }
            finally
            {
                // The drag helper is reset even if an extension throws, so the marker never stays
                // on screen after a failed drop.
                UpdateDragDropState(args.ContainerElement, null, ViewDropLocation.None);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Handle the <see cref="SemanticEvents.QueryContinueDrag"/> event.
        /// Event may arise if the Escape key is pressed or the left mouse button is released.
        /// Keyboard state and mouse-button state are indicated in <paramref name="semanticEventParams"/>.
        /// </summary>
        /// <param name="semanticEventParams">Current event params.</param>
        /// <returns><see cref="HandlerResponse.NotHandled"/>.</returns>
        [SemanticEventHandler(SemanticEvents.QueryContinueDrag)]
        public override HandlerResponse QueryContinueDrag(BaseSemanticEventParams semanticEventParams)
        {
            ViewQueryContinueDragEventParams args = (ViewQueryContinueDragEventParams)semanticEventParams;

            // Both branches give NotHandled, so the drag keeps running or is cancelled as the
            // framework decides; only the helper cleanup depends on IsCancel.
            if (args.IsCancel)
            {
                UpdateDragDropState(semanticEventParams.ContainerElement, null, ViewDropLocation.None);

                return HandlerResponse.Unhandled;
            }

            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Handles the <see cref="DragDropType.Move"/> <see cref="DragDropLocation.On"/>.
        /// </summary>
        /// <param name="eventParams">Event args.</param>
        /// <returns><see cref="HandlerResponse.Handled"/>.</returns>
        public virtual HandlerResponse DropOn(ViewDropEventParams eventParams)
        {
            var dropType = GetDragDropType(eventParams.SemanticModifierKeys);

            if (eventParams.DragViewModels != null && eventParams.DragViewModels.Any())
            {
                List<ViewModel> remainingDragViewModels = eventParams.DragViewModels.ToList();
                // Only extensions whose CanHandleDrop accepts the whole list for location On take
                // part, both in the confirmation and in the execution.
                IList<IViewModelDropExtension> relevantDropExtensions = this.GetAvailableDropExtension(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.On, dropType);

                if (this.ConfirmDrop(relevantDropExtensions, eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.On, dropType))
                {
                    bool dropWasConfirmed = false;
                    bool anyExtensionHasDialog = relevantDropExtensions.OfType<IViewModelDropWithDialogExtension>().Any();
                    // Higher Priority runs first. Each extension removes the items it handled from
                    // remainingDragViewModels through ref, and lower-priority extensions only see
                    // what is left. The loop stops once the list is empty.
                    foreach (var dropExtension in relevantDropExtensions.OrderByDescending(ex => ex.Priority))
                    {
                        if (remainingDragViewModels.Count == 0)
                        {
                            break;
                        }

                        // Once one extension reports confirm enabled, the flag stays set for the
                        // rest of the loop. Every later dialog-capable extension then uses the
                        // plain ExecuteDropOn, because the user has already answered the merged
                        // confirmation.
                        if (dropExtension.IsConfirmEnabled(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.On, dropType))
                        {
                            dropWasConfirmed = true;
                        }

                        // The dialog overload gets the drop position, so the extension can place
                        // its dialog near the cursor.
                        if (dropExtension is IViewModelDropWithDialogExtension withViewExtension && !dropWasConfirmed)
                        {
                            withViewExtension.ExecuteDropOn( eventParams.TargetViewModel, ref remainingDragViewModels, dropType, eventParams.Position);
                        }
                        else
                        {
                            dropExtension.ExecuteDropOn(eventParams.TargetViewModel, ref remainingDragViewModels, dropType);
                        }
                    }

                    // The note is only written when a confirmation did replace a dialog that could
                    // have asked about the operation, so the user is told that the operation type
                    // was not asked for separately.
                    if (dropWasConfirmed && anyExtensionHasDialog)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("_MESSAGE_|DragDropStateMachine_DropOperationNotDetermined"));
                    }
                }
            }

            // File drops are only processed when no ViewModels came with the event, which matches
            // the precedence used in DragOver and Drop.
            if (eventParams.DragViewModels is null || eventParams.DragViewModels.Any() == false)
            {
                if (eventParams.DragFiles != null && eventParams.DragFiles.Any())
                {
                    var droppedFiles = eventParams.DragFiles.ToList();
                    var filesToDrop = new List<string>();

                    string tempDirPath = NormalizePath(System.IO.Path.GetTempPath());
                    foreach (var file in droppedFiles)
                    {
                        var fileInfo = new System.IO.FileInfo(file);
                        System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(file);
                        // Paths that no longer exist are skipped, and so are the dropped files or
                        // folders that are directly in the system temp folder. The comparison uses
                        // normalized paths, so letter case and a trailing separator do not matter.
                        if (fileInfo.Exists || dirInfo.Exists)
                        {
                            // For a folder, the check uses its parent folder, because
                            // FileInfo.Directory is the parent of the given path. The temp folder
                            // itself can therefore still be dropped.
                            if (NormalizePath(fileInfo.Directory.FullName) != tempDirPath)
                            {
                                filesToDrop.Add(file);
                            }
                        }
                    }

                    // Same priority chain as for ViewModels: each file extension takes files off
                    // filesToDrop through ref, and the loop stops when nothing is left. File drops
                    // have no confirmation step.
                    foreach (var dropExtension in eventParams.TargetViewModel.GetFileDropExtensions().OrderByDescending(ex => ex.Priority))
                    {
                        if (filesToDrop.Count == 0)
                        {
                            break;
                        }

                        dropExtension.DropOn(eventParams.TargetViewModel, ref filesToDrop, dropType);
                    }
                }
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Example: "c:\Temp\" and "C:\TEMP" both become "C:\TEMP". The Uri constructor throws for
        /// relative paths, so only absolute paths are accepted.
        /// </summary>
        protected string NormalizePath(string path)
        {
            return System.IO.Path.GetFullPath(new Uri(path).LocalPath)
                       .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                       .ToUpperInvariant();
        }

        /// <summary>
        /// Handles the <see cref="DragDropType.Move"/> <see cref="DragDropLocation.Above"/>.
        /// </summary>
        /// <param name="eventParams">Event args.</param>
        private void DropAbove(DropEventParams eventParams)
        {
            var dropType = GetDragDropType(eventParams.SemanticModifierKeys);
            if (eventParams.DragViewModels != null && eventParams.DragViewModels.Any())
            {
                List<ViewModel> remainingDragViewModels = eventParams.DragViewModels.ToList();
                IList<IViewModelDropExtension> relevantDropExtensions = this.GetAvailableDropExtension(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.Above, dropType);

                if (this.ConfirmDrop(relevantDropExtensions, eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.Above, dropType))
                {
                    bool dropWasConfirmed = false;
                    bool anyExtensionHasDialog = relevantDropExtensions.OfType<IViewModelDropWithDialogExtension>().Any();
                    foreach (var dropExtension in relevantDropExtensions.OrderByDescending(ex => ex.Priority))
                    {
                        if (remainingDragViewModels.Count == 0)
                        {
                            break;
                        }

                        // Confirmation here is asked for DragDropLocation.On, while extensions
                        // were selected and confirmed for Above. The result of this line decides
                        // whether the dialog overload is used.
                        if (dropExtension.IsConfirmEnabled(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.On, dropType))
                        {
                            dropWasConfirmed = true;
                        }

                        if (dropExtension is IViewModelDropWithDialogExtension withViewExtension && !dropWasConfirmed)
                        {
                            withViewExtension.ExecuteDropAbove(eventParams.TargetViewModel, ref remainingDragViewModels, dropType, eventParams.Position);
                        }
                        else
                        {
                            dropExtension.ExecuteDropAbove(eventParams.TargetViewModel, ref remainingDragViewModels, dropType);
                        }
                    }

                    if (dropWasConfirmed && anyExtensionHasDialog)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("_MESSAGE_|DragDropStateMachine_DropOperationNotDetermined"));
                    }
                }
            }

            // Unlike DropOn, files are handed to the extensions here even when ViewModels were
            // dropped too. The existence and temp folder filtering is also not applied.
            if (eventParams.DragFiles != null && eventParams.DragFiles.Any())
            {
                var droppedFiles = eventParams.DragFiles.ToList();
                foreach (var dropExtension in eventParams.TargetViewModel.GetFileDropExtensions().OrderByDescending(ex => ex.Priority))
                {
                    if (droppedFiles.Count == 0)
                    {
                        break;
                    }

                    dropExtension.DropAbove(eventParams.TargetViewModel, ref droppedFiles, dropType);
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="DragDropType.Move"/> <see cref="DragDropLocation.Below"/>.
        /// </summary>
        /// <param name="eventParams">Event args.</param>
        private void DropBelow(DropEventParams eventParams)
        {
            var dropType = GetDragDropType(eventParams.SemanticModifierKeys);
            if (eventParams.DragViewModels != null && eventParams.DragViewModels.Any())
            {
                List<ViewModel> remainingDragViewModels = eventParams.DragViewModels.ToList();
                IList<IViewModelDropExtension> relevantDropExtensions = this.GetAvailableDropExtension(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.Below, dropType);

                if (this.ConfirmDrop(relevantDropExtensions, eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.Below, dropType))
                {
                    bool dropWasConfirmed = false;
                    bool anyExtensionHasDialog = relevantDropExtensions.OfType<IViewModelDropWithDialogExtension>().Any();
                    foreach (var dropExtension in relevantDropExtensions.OrderByDescending(ex => ex.Priority))
                    {
                        if (remainingDragViewModels.Count == 0)
                        {
                            break;
                        }

                        // Here the confirmation is checked with DragDropLocation.On while the drop
                        // is Below; the result picks between the dialog overload and the plain
                        // overload.
                        if (dropExtension.IsConfirmEnabled(eventParams.TargetViewModel, remainingDragViewModels, DragDropLocation.On, dropType))
                        {
                            dropWasConfirmed = true;
                        }

                        if (dropExtension is IViewModelDropWithDialogExtension withViewExtension && !dropWasConfirmed)
                        {
                            withViewExtension.ExecuteDropBelow(eventParams.TargetViewModel, ref remainingDragViewModels, dropType, eventParams.Position);
                        }
                        else
                        {
                            dropExtension.ExecuteDropBelow(eventParams.TargetViewModel, ref remainingDragViewModels, dropType);
                        }
                    }

                    if (dropWasConfirmed && anyExtensionHasDialog)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("_MESSAGE_|DragDropStateMachine_DropOperationNotDetermined"));
                    }
                }
            }

            // Files go to DropBelow without the existence and temp folder filter from DropOn, and
            // also when ViewModels were dropped too.
            if (eventParams.DragFiles != null && eventParams.DragFiles.Any())
            {
                var droppedFiles = eventParams.DragFiles.ToList();
                foreach (var dropExtension in eventParams.TargetViewModel.GetFileDropExtensions().OrderByDescending(ex => ex.Priority))
                {
                    if (droppedFiles.Count == 0)
                    {
                        break;
                    }

                    dropExtension.DropBelow(eventParams.TargetViewModel, ref droppedFiles, dropType);
                }
            }
        }

        /// <summary>
        /// Walks the extensions from highest Priority down. It collects a caption and a question
        /// from every extension that wants confirmation, until one declines or the extensions
        /// already asked cover all items. Returns true without asking when nobody asked for
        /// confirmation. Example: captions "Move" and "Move" with questions A and B become the
        /// caption "Move" and the text "A\n\nB".
        /// </summary>
        private bool ConfirmDrop(IEnumerable<IViewModelDropExtension> dropExtensions, ViewModel targetViewModel, IEnumerable<ViewModel> remainingDragViewModels, DragDropLocation dragDropLocation, DragDropType dropType)
        {
            List<string> confirmCaptions = new List<string>();
            List<string> confirmQuestions = new List<string>();
            ConfirmImage currentImage = ConfirmImage.None;
            List<ViewModel> viewModelsPossiblyConfirmNeeded = new List<ViewModel>(remainingDragViewModels);

            foreach (IViewModelDropExtension viewModelDropExtension in dropExtensions.OrderByDescending(ex => ex.Priority))
            {
                // The first extension that does not want confirmation ends the collection.
                // Lower-priority extensions are not asked even if some items are still unclaimed.
                if (!viewModelDropExtension.IsConfirmEnabled(targetViewModel, viewModelsPossiblyConfirmNeeded, dragDropLocation, dropType))
                {
                    break;
                }

                confirmCaptions.Add(viewModelDropExtension.GetConfirmCaption(targetViewModel, viewModelsPossiblyConfirmNeeded, dropType));
                confirmQuestions.Add(viewModelDropExtension.GetConfirmQuestion(targetViewModel, viewModelsPossiblyConfirmNeeded, dropType));

                // The icon of the highest-priority extension that asks for confirmation is used;
                // icons of later ones are ignored unless that one returned None.
                if (currentImage == ConfirmImage.None)
                {
                    currentImage = viewModelDropExtension.GetConfirmIcon(targetViewModel, viewModelsPossiblyConfirmNeeded, dropType);
                }

                // Items an extension can handle one by one are removed, so later extensions only
                // add questions for items nobody above them has covered. Each item is checked
                // alone, wrapped in a one-element list.
                viewModelsPossiblyConfirmNeeded.RemoveAll(dragViewModel => viewModelDropExtension.CanHandleDrop(targetViewModel, new[] { dragViewModel }.ToList(), dragDropLocation, dropType));
                if (!viewModelsPossiblyConfirmNeeded.Any())
                {
                    break;
                }
            }

            // No caption and no question means no extension asked for confirmation. The drop then
            // goes ahead without a dialog.
            if (!confirmCaptions.Any() && !confirmQuestions.Any())
            {
                return true;
            }

            // Duplicates are removed so that extensions with the same text show it only once in
            // the merged dialog.
            var mergedConfirmCaption = string.Join(" & ", confirmCaptions.Distinct());
            var mergedConfirmQuestion = string.Join("\n\n", confirmQuestions.Distinct());

            return ViewModelService.ViewService.Confirm(mergedConfirmQuestion, mergedConfirmCaption, currentImage);
        }

        private DragDropType GetDragDropType(SemanticModifierKeys modifierKeys)
        {
            bool altIsDown = (modifierKeys & SemanticModifierKeys.AltLeft) == SemanticModifierKeys.AltLeft
    || (modifierKeys & SemanticModifierKeys.AltRight) == SemanticModifierKeys.AltRight;
            bool ctrlIsDown = (modifierKeys & SemanticModifierKeys.CtrlLeft) == SemanticModifierKeys.CtrlLeft
                || (modifierKeys & SemanticModifierKeys.CtrlRight) == SemanticModifierKeys.CtrlRight;

            // Link needs both Ctrl and Alt, and it is checked before Copy. Otherwise Ctrl+Alt
            // would already count as Copy.
            if (this.AllowLink && altIsDown && ctrlIsDown)
            {
                return DragDropType.Link;
            }

            // If AllowLink is false, Ctrl+Alt falls through to Copy whenever copy is allowed. If
            // neither is allowed, it falls through to Move.
            if (this.AllowCopy && ctrlIsDown)
            {
                return DragDropType.Copy;
            }

            return DragDropType.Move;
        }

        /// <summary>
        /// Updates the displayed position of the drag helper.
        /// </summary>
        /// <param name="containerElement">The element containing the target element.</param>
        /// <param name="targetElement">The hovered element (drop target).</param>
        /// <param name="location">Where the drop can occur relative to the targetElement.</param>
        protected virtual void UpdateDragDropState(object containerElement, object targetElement, ViewDropLocation location)
        {
            ViewModelService.DragDropService.UpdateDragHelper(containerElement, targetElement, location);
        }

        #region Extension Handling

        private IList<IViewModelDropExtension> GetAvailableDropExtension(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dropLocation, DragDropType dropType)
        {
            // ToList evaluates CanHandleDrop once here. Later removals from
            // remainingDragViewModels do not change which extensions were selected.
            return targetViewModel.GetViewModelDropExtensions().Where(ext => ext.CanHandleDrop(targetViewModel, remainingDragViewModels, dropLocation, dropType)).ToList();
        }

        #endregion

        #region Event Params

        /// <summary>
        /// Specialised event args for this state machine.
        /// </summary>
        public class ViewPreviewLeftButtonDownEventParams : PreviewLeftButtonDownEventParams
        {
            /// <summary>
            /// Indicates whether the user is scrolling via scroll bar or similar action.
            /// </summary>
            public bool IsScrolling { get; set; }
        }

        /// <summary>
        /// Specialised event args for the <see cref="ExtendableDragDropStateMachine"/>
        /// that can differentiate what element is the target being dropped on.
        /// This way, a <see cref="UserControl"/> on Dock etc. can be hit.
        /// </summary>
        public class ViewMouseMoveEventParams : MouseMoveEventParams
        {
            /// <summary>
            /// Indicates whether the user is scrolling via scroll bar or similar action.
            /// </summary>
            public bool IsScrolling { get; set; }

            /// <summary>
            /// Indicates that the best fit for <see cref="BaseSemanticEventParams.SemanticSourceObject"/>
            /// is a <see cref="System.Windows.Controls.TextBoxBase"/>.
            /// </summary>
            public bool OriginalSourceIsTextBoxBase { get; set; }
        }

        /// <summary>
        /// Specialised event args for the <see cref="ExtendableDragDropStateMachine"/>
        /// that can differentiate what element is the target being dropped on.
        /// This way, a <see cref="UserControl"/> on Dock etc. can be hit.
        /// </summary>
        public class ViewDragOverEventParams : DragOverEventParams, IViewPositionParams
        {
            /// <summary>
            /// Casing of target.
            /// </summary>
            public TreeViewSortCriteria CurrentSortCriteria { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinUpperHalf { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinLowerHalf { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinUpperThird { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinMiddleThird { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinLowerThird { get; set; }

            /// <summary>
            /// The visual currently under the mouse cursor, excluding the
            /// current drag element itself.
            /// </summary>
            public object TargetElement { get; set; }
        }

        /// <summary>
        /// Specialised event args for the <see cref="ExtendableDragDropStateMachine"/>
        /// that can differentiate what element is the target being dropped on.
        /// This way, a <see cref="UserControl"/> on Dock etc. can be hit.
        /// </summary>
        public class ViewDragLeaveEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// The visual currently under the mouse cursor, excluding the
            /// current drag element itself.
            /// </summary>
            public object TargetElement { get; set; }
        }

        /// <summary>
        /// Specialised event args for the <see cref="ExtendableDragDropStateMachine"/>
        /// that can differentiate what element is the target being dropped on.
        /// This way, a <see cref="UserControl"/> on Dock etc. can be hit.
        /// </summary>
        public class ViewDropEventParams : DropEventParams, IViewPositionParams
        {
            /// <summary>
            /// Casing of target.
            /// </summary>
            public TreeViewSortCriteria CurrentSortCriteria { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinUpperHalf { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinLowerHalf { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinUpperThird { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinMiddleThird { get; set; }

            /// <summary>
            /// Position relative to <see cref="TargetElement"/>.
            /// </summary>
            public bool IsCursorWithinLowerThird { get; set; }

            /// <summary>
            /// The visual currently under the mouse cursor, excluding the
            /// current drag element itself.
            /// </summary>
            public object TargetElement { get; set; }
        }

        /// <summary>
        /// Specialised event args for the <see cref="ExtendableDragDropStateMachine"/>
        /// that can differentiate what element is the target being dropped on.
        /// This way, a <see cref="UserControl"/> on Dock etc. can be hit.
        /// </summary>
        public class ViewQueryContinueDragEventParams : BaseSemanticEventParams
        {
            /// <summary>
            /// Indicates whether dragging has stopped.
            /// </summary>
            public bool IsCancel { get; set; }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Position params that are relevant for all Sorting based drag and drop.
        /// </summary>
        internal interface IViewPositionParams
        {
            /// <summary>
            /// Sorting type of target element.
            /// </summary>
            TreeViewSortCriteria CurrentSortCriteria { get; }

            /// <summary>
            /// Indicates whether drop position is relative to <see cref="ExtendableDragDropStateMachine.ViewDropEventParams.TargetElement"/>.
            /// </summary>
            bool IsCursorWithinUpperHalf { get; }

            /// <summary>
            /// Indicates whether drop position is relative to <see cref="ExtendableDragDropStateMachine.ViewDropEventParams.TargetElement"/>.
            /// </summary>
            bool IsCursorWithinLowerHalf { get; }

            /// <summary>
            /// Indicates whether drop position is relative to <see cref="ExtendableDragDropStateMachine.ViewDropEventParams.TargetElement"/>.
            /// </summary>
            bool IsCursorWithinUpperThird { get; }

            /// <summary>
            /// Indicates whether drop position is relative to <see cref="ExtendableDragDropStateMachine.ViewDropEventParams.TargetElement"/>.
            /// </summary>
            bool IsCursorWithinMiddleThird { get; }

            /// <summary>
            /// Indicates whether drop position is relative to <see cref="ExtendableDragDropStateMachine.ViewDropEventParams.TargetElement"/>.
            /// </summary>
            bool IsCursorWithinLowerThird { get; }
        }

        /// <summary>
        /// Possible drop positions for a mouse hovering over something.
        /// </summary>
        public enum ViewDropLocation
        {
            /// <summary>
            /// Can drop to be first.
            /// </summary>
            Over,

            /// <summary>
            /// Can drop inside.
            /// </summary>
            On,

            /// <summary>
            /// Can drop to be last.
            /// </summary>
            Under,

            /// <summary>
            /// Cannot drop.
            /// </summary>
            None
        }
        #endregion
    }
}
