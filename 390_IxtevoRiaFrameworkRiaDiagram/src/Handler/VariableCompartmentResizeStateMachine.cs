/*
 * Lets the user drag a divider between stacked compartments of a diagram node, moving height from
 * one compartment to its neighbour, and then saves the node. A left button press on an editable
 * node records the node and the start Y. Each later mouse move with the button held turns the Y
 * change into height changes through ResizeCompartment. The button release persists the node only
 * if a move actually changed something. These three handlers share the node, the last Y, the ready
 * flag and the carried-over overflow, so they must arrive in press, move, release order.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public class VariableCompartmentResizeStateMachine : BaseSemanticStateMachine
    {
        /// <summary>
        /// Set by the button press and cleared on release; moves resize only while it is set.
        /// </summary>
        private bool _isReady;
        /// <summary>
        /// Y of the last applied move; moves with zero delta leave it unchanged.
        /// </summary>
        private double _oldPosition;
        /// <summary>
        /// Node being resized; move and release events for any other view model return Unhandled.
        /// </summary>
        private GraphNodeViewModel _nodeViewModel;
        /// <summary>
        /// Signed movement that went past the first or last visible compartment: negative after an
        /// upward overflow, positive after a downward one. A later move in the opposite direction
        /// pays it back before any height changes, so the divider must first return to where it
        /// stopped.
        /// </summary>
        private double _virtualDelta;

        /// <summary>
        /// Divider position: compartment SliderIndex lies above it and SliderIndex + 1 below it, in
        /// the order returned by GetCompartmentsOrderedByPosition.
        /// </summary>
        public int SliderIndex { get; set; }

        public override bool ViewRequiresWriteAccessKind
        {
            get { return true; }
        }

        public class LeftButtonDownEventParams : BaseSemanticEventParams
        {
            public double PositionY { get; set; }
        }

        public class MouseMoveEventParams : BaseSemanticEventParams
        {
            public double PositionY { get; set; }
            public bool IsLeftButtonDown { get; set; }
            /// <summary>
            /// Heights indexed like the ordered compartments; ResizeCompartment modifies this array
            /// in place.
            /// </summary>
            public double[] CompartmentHeights { get; set; }
        }

        public class LeftButtonUpEventParams : BaseSemanticEventParams
        {
        }

        public class LeaveEventParams : BaseSemanticEventParams
        {
        }

        public ArrayList CompartmentNames { get; set; }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams baseEventParams)
        {
            LeftButtonDownEventParams evt = baseEventParams as LeftButtonDownEventParams;

            GraphNodeViewModel graphNodeViewModel = evt.ViewModel as GraphNodeViewModel;

            // Read-only nodes, and nodes this handler cannot act on, are passed on so another
            // handler may take the press.
            if (this.CanInvokeForContextViewModel(graphNodeViewModel) == false || graphNodeViewModel.IsNodeReadOnly == true)
            {
                return HandlerResponse.Unhandled;
            }

            _nodeViewModel = graphNodeViewModel;
            _oldPosition = evt.PositionY;
            // A new drag starts with no carried-over overflow.
            _virtualDelta = 0;

            _isReady = true;

            return HandlerResponse.Handled;
        }

        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams baseEventParams)
        {
            MouseMoveEventParams evt = baseEventParams as MouseMoveEventParams;

            if (evt.ViewModel != this._nodeViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            if (_isReady == true && evt.IsLeftButtonDown == true)
            {
                double delta = evt.PositionY - _oldPosition;

                // A move with no Y change resizes nothing and keeps the event flowing.
                if (delta == 0)
                {
                    return HandlerResponse.HandledAndProcessEvents;
                }

                // Marks that a real resize happened, which LeftButtonUp checks before persisting.
                IsActive = true;

                ResizeCompartment(evt.CompartmentHeights, delta);

                // Updated only after a resize, so the next delta is measured from the last applied
                // position.
                _oldPosition = evt.PositionY;
            }

            return HandlerResponse.HandledAndProcessEvents;
        }

        private void ResizeCompartment(double[] compartmentHeights, double dy)
        {
            List<ICompartmentViewModel> compartmentViewModels = _nodeViewModel.GetCompartmentsOrderedByPosition();

            if (compartmentViewModels == null || compartmentViewModels.Any(c => c == null))
            {
                return;
            }

            // The sum of visible heights before the move is the divisor for the final fractions; a
            // zero sum returns early to avoid dividing by zero.
            double sumOfHeights = 0;

            for (int i = 0; i < compartmentViewModels.Count; i++)
            {
                if (compartmentViewModels[i].IsVisible == true)
                {
                    sumOfHeights += compartmentHeights[i];
                }
            }

            if (sumOfHeights == 0)
            {
                return;
            }

            if (dy < 0)
            // Upwards
            {
                // rest is the movement still to absorb; deltaForNextCompartment is what the
                // compartment below the divider gains if nothing is left over.
                double rest = -dy;
                double deltaForNextCompartment = rest;

                // An earlier downward overflow is paid back first, for example _virtualDelta 30
                // and dy -10 leave _virtualDelta at 20 and change no height.
                if (_virtualDelta > 0)
                {
                    if (rest > _virtualDelta)
                    {
                        rest -= _virtualDelta;
                        deltaForNextCompartment = rest;
                        _virtualDelta = 0;
                    }
                    else
                    {
                        _virtualDelta -= rest;
                        rest = 0;
                    }
                }

                if (rest != 0)
                {
                    // Shrinks visible compartments above the divider, nearest first, zeroing any
                    // that are too small and carrying the rest further up.
                    for (int i = SliderIndex; i >= 0; i--)
                    {
                        if (compartmentViewModels[i].IsVisible == true)
                        {
                            if (rest > compartmentHeights[i])
                            {
                                // underflow
                                rest -= compartmentHeights[i];
                                // Example: heights [20, 80], SliderIndex 0, dy -50: compartment 0
                                // drops to 0 with 30 left, _virtualDelta becomes -30, and
                                // compartment 1 gains 20 to reach 100.
                                compartmentHeights[i] = 0;

                                // at the first visible compartment, there is remaining movement
                                if (i == 0)
                                {
                                    // save movement to move next time in reverse direction

                                    _virtualDelta -= rest;
                                }
                            }
                            else
                            {
                                // new height value
                                compartmentHeights[i] = compartmentHeights[i] - rest;
                                rest = 0;

                                // finished
                                break;
                            }
                        }
                    }

                    // The nearest visible compartment below the divider gains exactly what was taken from above.
                    // Any movement that could not be absorbed is left out.
                    if ((deltaForNextCompartment - rest) != 0)
                    {
                        for (int i = SliderIndex + 1; i < compartmentViewModels.Count; i++)
                        {
                            if (compartmentViewModels[i].IsVisible == true)
                            {
                                compartmentHeights[i] = compartmentHeights[i] + (deltaForNextCompartment - rest);
                                break;
                            }
                        }
                    }
                }
            }
            else
            // downwards
            {
                double rest = dy;
                double deltaForNextCompartment = rest;

                // Mirror of the upward case: a pending upward overflow is consumed first.
                if (_virtualDelta < 0)
                {
                    if (rest > -_virtualDelta)
                    {
                        rest += _virtualDelta;
                        deltaForNextCompartment = rest;
                        _virtualDelta = 0;
                    }
                    else
                    {
                        _virtualDelta += rest;
                        rest = 0;
                    }
                }

                if (rest != 0)
                {
                    // Shrinks visible compartments below the divider, nearest first, carrying any
                    // remainder further down.
                    for (int i = SliderIndex; i < (compartmentViewModels.Count - 1); i++)
                    {
                        if (compartmentViewModels[i + 1].IsVisible == true)
                        {
                            if (rest > compartmentHeights[i + 1])
                            {
                                // overflow
                                rest -= compartmentHeights[i + 1];
                                compartmentHeights[i + 1] = 0;

                                // at the last visible compartment, there is remaining movement
                                if (i + 2 == compartmentViewModels.Where(c => c.IsVisible == true).Count())
                                {
                                    _virtualDelta += rest;
                                }
                            }

                            else
                            {
                                // new height value
                                compartmentHeights[i + 1] = compartmentHeights[i + 1] - rest;
                                rest = 0;

                                // finished
                                break;
                            }
                        }
                    }

                    // Example: heights [100, 50, 50], SliderIndex 0, dy 30: compartment 1 drops to
                    // 20, and compartment 0 rises by the 30 taken, to 130.
                    if ((deltaForNextCompartment - rest) != 0)
                    {
                        for (int i = SliderIndex; i >= 0; i--)
                        {
                            if (compartmentViewModels[i].IsVisible == true)
                            {
                                compartmentHeights[i] = compartmentHeights[i] + (deltaForNextCompartment - rest);
                                break;
                            }
                        }
                    }
                }
            }

            // Heights are written as fractions of the pre-move sum, rounded to four places;
            // because the gain equals what was taken, the total is kept. Continuing the example,
            // 130, 20 and 50 over 200 give 0.65, 0.1 and 0.25.
            for (int i = 0; i < compartmentViewModels.Count(); i++)
            {
                if (compartmentViewModels[i].IsVisible == true)
                {
                    compartmentViewModels[i].Height = Math.Round((compartmentHeights[i] / sumOfHeights), 4);
                }
            }
        }

        /// <summary>
        /// Runs one resize outside the mouse handlers for the given node and divider, with no
        /// carried-over overflow; it does not persist the node.
        /// </summary>
        public void ResizeCompartment(GraphNodeViewModel contextViewModel, int sliderIndex, double[] compartmentHeights, double deltaY)
        {
            this._nodeViewModel = contextViewModel;
            this.SliderIndex = sliderIndex;
            this._virtualDelta = 0;

            this.ResizeCompartment(compartmentHeights, deltaY);
        }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
        public override HandlerResponse LeftButtonUp(BaseSemanticEventParams baseEventParams)
        {
            LeftButtonUpEventParams evt = baseEventParams as LeftButtonUpEventParams;

            if (evt.ViewModel != this._nodeViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // A press and release with no effective move skips persisting.
            if (IsActive == true)
            {
                IsActive = false;
                _virtualDelta = 0;
                _isReady = false;

                this.PersistDiagramElements(_nodeViewModel);
            }

            _isReady = false;
            return HandlerResponse.HandledAndProcessEvents;
        }

        public void PersistDiagramElements(ViewModel contextViewModel)
        {
            // The busy cursor is set before the update and reset after it, even if the update throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, contextViewModel.GetType());
            try
            {
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, false, null);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
