/*
 * Drives an interactive drag that moves or resizes a diagram region, with one shared instance per
 * ResizeMode. A left button down checks that the region and its contents are writable, then
 * records the region, its size limits and its original geometry. Each mouse move turns pointer
 * motion into clamped deltas, which the diagram's routing strategy applies to the region and its
 * affected lanes. Button up saves through ViewModelService and clears all drag state. Cancel
 * restores the recorded geometry. All of this runs on instance fields that persist between events,
 * so the events must come in the order down, moves, up.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    public class ResizeRegionStateMachine : BaseSemanticStateMachine
    {
        private readonly ResizeMode _resizeMode;
        /// <summary>
        /// These static instances are the only ones, because the constructor is private; each keeps
        /// its drag state in fields, so one instance follows one drag at a time.
        /// </summary>
        public static readonly ResizeRegionStateMachine TopLeft = new ResizeRegionStateMachine(ResizeMode.TopLeft);
        public static readonly ResizeRegionStateMachine Top = new ResizeRegionStateMachine(ResizeMode.Top);
        public static readonly ResizeRegionStateMachine TopRight = new ResizeRegionStateMachine(ResizeMode.TopRight);
        public static readonly ResizeRegionStateMachine Left = new ResizeRegionStateMachine(ResizeMode.Left);
        public static readonly ResizeRegionStateMachine Right = new ResizeRegionStateMachine(ResizeMode.Right);
        public static readonly ResizeRegionStateMachine BottomLeft = new ResizeRegionStateMachine(ResizeMode.BottomLeft);
        public static readonly ResizeRegionStateMachine Bottom = new ResizeRegionStateMachine(ResizeMode.Bottom);
        public static readonly ResizeRegionStateMachine BottomRight = new ResizeRegionStateMachine(ResizeMode.BottomRight);

        public override bool ViewRequiresWriteAccessKind { get { return true; } }
        
        /// <summary>
        /// HandleVirtualDelta treats a limit as set only when it is above -1, so -1 means
        /// unbounded.
        /// </summary>
        private double _minRegionWidth = -1;
        private double _minRegionHeight = -1;
        private double _maxRegionWidth = -1;
        private double _maxRegionHeight = -1;
        /// <summary>
        /// Filled once on button down for composite modes; each move derives the current maximum
        /// width and height from it.
        /// </summary>
        private List<Position> _boundaryForCompositeResize;
        private IEnumerable<GraphNodeViewModel> _diagramNodes;
        private IEnumerable<RegionViewModel> _diagramRegions;
        private RegionViewModel _regionToResize;
        private DiagramViewModel _diagram;
        private bool _isComplexResizeX;
        private bool _isComplexResizeY;
        private bool _isCompositeResize;
        /// <summary>
        /// Original position and size are kept so that Cancel can put the region back exactly.
        /// </summary>
        private Position _originalPosition;
        private Position _originalSize;
        /// <summary>
        /// Held in the same frame as the region's X/Y: the region origin is added to the
        /// region-relative pointer position.
        /// </summary>
        private Position _lastPosition;
        /// <summary>
        /// Overshoot past a min or max limit, kept per axis, so the pointer has to travel back over
        /// that distance before the region changes again.
        /// </summary>
        private double _virtualDeltaX;
        private double _virtualDeltaY;
        private bool _isReady;
        /// <summary>
        /// Set while Save runs; it blocks moves and a second save.
        /// </summary>
        private bool _isProcessing;
        private ResizeRegionStateMachine(ResizeMode resizeMode)
        {
            _resizeMode = resizeMode;
        }

        public class LeftButtonDownEventParams : BaseSemanticEventParams
        {
            public Position Position { get; set; }
        }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            // A button down that arrives while a drag is already prepared or running cancels that
            // drag and releases capture instead of starting a new one.
            if (_isReady || IsActive)
            {
                Cancel();
                return HandlerResponse.HandledReleaseCapture;
            }
            if (!IsActive)
            {
                if (!(semanticEventParams is LeftButtonDownEventParams eventArgsMove) ||
                    !(eventArgsMove.ViewModel is RegionViewModel))
                    return HandlerResponse.Unhandled;

                var region = eventArgsMove.ViewModel as RegionViewModel;
                var diagram = region.ParentDiagram;
                // The resize is refused if the diagram, the region, or any of its lanes, node
                // references or nested nodes is read only, or if the handler may not run for this
                // diagram.
                if (diagram == null ||
                    diagram.ViewModelState == ViewModelState.ReadOnly ||
                    !CanInvokeForContextViewModel(diagram) ||
                    region.IsRegionReadOnly || 
                    region.ViewModelState == ViewModelState.ReadOnly ||
                    region.Lanes.Any(l => l.ViewModelState == ViewModelState.ReadOnly) ||
                    region.NodeReferences.Any(l => l.ViewModelState == ViewModelState.ReadOnly) ||
                    region.RegionNodesRecursive.Any(n => n.ViewModelState == ViewModelState.ReadOnly))
                {
                    return HandlerResponse.Unhandled;
                }

                // From here the instance is ready; IsActive stays false until the pointer actually
                // moves.
                _isReady = true;
                ResetTruncationResidues();

                _regionToResize = region;
                _diagram = region.ParentDiagram;
                _diagramNodes = _diagram.Nodes;
                _diagramRegions = _diagram.Regions;
                var regionNodesRecursive = _regionToResize.RegionNodesRecursive;
                _isComplexResizeX = _resizeMode.IsComplexResizeOfX;
                _isComplexResizeY = _resizeMode.IsComplexResizeOfY;
                _isCompositeResize = _resizeMode.IsCompositeResize;
                
                // Composite modes recompute the maximum on every move from the stored boundary;
                // single modes fix the maximum here. The minimum is always fixed here.
                if (_isCompositeResize)
                {
                    //fetch calculated positions for resize limits
                    _boundaryForCompositeResize =
                        _regionToResize.GetBoundaryForCompositeResize(_diagramNodes, _diagramRegions, regionNodesRecursive, 
                            _resizeMode);
                }
                else
                {
                    //single resize
                    _maxRegionWidth = _regionToResize.GetCalculatedMaxWidth(_diagramNodes, _diagramRegions, _resizeMode);
                    _maxRegionHeight = _regionToResize.GetCalculatedMaxHeight(_diagramNodes, _diagramRegions, _resizeMode);
                }

                _minRegionWidth = _regionToResize.GetCalculatedMinWidth(_diagramNodes, regionNodesRecursive, _resizeMode);
                _minRegionHeight =
                    _regionToResize.GetCalculatedMinHeigth(_diagramNodes, regionNodesRecursive, _resizeMode);

                // Example: if the region is at X=100 and the pointer is 5 into it, _lastPosition.X
                // becomes 105, which stays valid even after the region's X changes during the
                // drag.
                _lastPosition = eventArgsMove.Position;
                _originalPosition = new Position(_regionToResize.X,_regionToResize.Y);
                _lastPosition.Offset(_regionToResize.X, _regionToResize.Y);

                _originalSize = new Position(_regionToResize.DX, _regionToResize.DY);

                _virtualDeltaX = 0;
                _virtualDeltaY = 0;
                // Handled without setting capture; capture is requested by the first move instead.
                return HandlerResponse.Handled;
            }
            return HandlerResponse.HandledSetCapture;
        }

        public class MouseMoveEventParams : BaseSemanticEventParams
        {
            public Position Position { get; set; }
            public bool IsLeftButtonDown { get; set; }
        }
        
        [SemanticEventHandler(SemanticEvents.MouseMove)]
        public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
        {
            // Moves are ignored for other view models, without the left button held, before a
            // successful button down, or while a save is running.
            if (!(semanticEventParams is MouseMoveEventParams eventArgsMove) ||
                eventArgsMove.ViewModel != _regionToResize ||
                !eventArgsMove.IsLeftButtonDown ||
                !_isReady ||
                _isProcessing)
                return HandlerResponse.Unhandled;
            
            var currentPosition = eventArgsMove.Position;
            currentPosition.Offset(_regionToResize.X, _regionToResize.Y);
            var deltaX = currentPosition.X - _lastPosition.X;
            var deltaY = currentPosition.Y - _lastPosition.Y;

            // No movement keeps capture but does not activate, so a plain click never saves or
            // restores.
            if (deltaX == 0 && deltaY == 0)
                return HandlerResponse.HandledSetCapture;
            IsActive = true;
            
            GetTruncatedDeltas(deltaX, deltaY, out var deltaXTruncated, out var deltaYTruncated);
            
            if (deltaXTruncated != 0 || deltaYTruncated != 0)
            {
                var oldHeight = _regionToResize.DY;
                var oldWidth = _regionToResize.DX;
                var handleDeltaXTruncated = deltaXTruncated;
                var handleDeltaYTruncated = deltaYTruncated;
                // Multiplying by the mode's sign turns pointer motion into a change in width or
                // height; HandleVirtualDelta multiplies by the same sign to turn the clamped
                // result back into pointer direction.
                var deltaXTruncatedWeightened = deltaXTruncated * _resizeMode.SignDWidth;
                var deltaYTruncatedWeightened = deltaYTruncated * _resizeMode.SignDHeight;

                if (_isCompositeResize)
                {
                    _maxRegionWidth = _regionToResize.GetCalculatedMaxWidth(_boundaryForCompositeResize, _resizeMode);
                    _maxRegionHeight = _regionToResize.GetCalculatedMaxHeight(_boundaryForCompositeResize, _resizeMode);
                }

                // SimpleMove bypasses clamping, so the truncated deltas are applied unchanged.
                if (_resizeMode != ResizeMode.SimpleMove)
                {

                      handleDeltaXTruncated = HandleVirtualDelta(_maxRegionWidth, _minRegionWidth, oldWidth, deltaXTruncatedWeightened, false);
                      handleDeltaYTruncated = HandleVirtualDelta(_maxRegionHeight, _minRegionHeight, oldHeight, deltaYTruncatedWeightened, true);
                }

                // Clamping can reduce both deltas to zero, and then nothing is sent to the routing
                // strategy.
                if (handleDeltaXTruncated != 0 || handleDeltaYTruncated != 0)
                {
                    // Any failure while moving the region or its lanes cancels the whole drag,
                    // which restores the original geometry.
                    try
                    {
                        _diagram.RoutingStrategy.MoveResizeRegion(_regionToResize, handleDeltaXTruncated,
                            handleDeltaYTruncated, _resizeMode);

                        if (_resizeMode != ResizeMode.SimpleMove)
                        {
                            var affectedLanesX =
                                _regionToResize.GetListOfDeltaXAffectedLanes(handleDeltaXTruncated, _resizeMode);
                            // With a complex X resize, a lane starting at 0 is resized and every
                            // other affected lane is shifted; otherwise every affected lane is
                            // resized by the same delta.
                            foreach (var affectedLaneX in affectedLanesX)
                            {
                                var action = _isComplexResizeX
                                    ? (affectedLaneX.Start == 0 ? ResizeAction.Resize : ResizeAction.Shift)
                                    : ResizeAction.Resize;
                                _diagram.RoutingStrategy.MoveResizeLane(new LaneResizeParam()
                                {
                                    Lane = affectedLaneX,
                                    Delta = handleDeltaXTruncated,
                                    Action = action,
                                    Mode = _resizeMode
                                });
                            }

                            var affectedLanesY =
                                _regionToResize.GetListOfDeltaYAffectedLanes(handleDeltaYTruncated, _resizeMode);
                            foreach (var affectedLanesY1 in affectedLanesY)
                            {
                                var action = _isComplexResizeY
                                    ? (affectedLanesY1.Start == 0 ? ResizeAction.Resize : ResizeAction.Shift)
                                    : ResizeAction.Resize;
                                _diagram.RoutingStrategy.MoveResizeLane(new LaneResizeParam()
                                {
                                    Lane = affectedLanesY1,
                                    Delta = handleDeltaYTruncated,
                                    Action = action,
                                    Mode = _resizeMode
                                });
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Cancel();
                    }
                }
            }

            // Advanced even when the change was clamped or truncated to zero, because any
            // overshoot is carried in the virtual deltas and not in the pointer position.
            _lastPosition = currentPosition;
            return HandlerResponse.HandledSetCapture;

        }

        public class LeftButtonUpEventParams : BaseSemanticEventParams
        {
        }

        [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
        public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            // Save must run before Reset, because Reset clears the region that Save updates.
            if (!(semanticEventParams is LeftButtonUpEventParams eventArgsMove) ||
                eventArgsMove.ViewModel != _regionToResize)
                return HandlerResponse.Unhandled;

            Save();
            Reset();
            return HandlerResponse.HandledReleaseCapture;
        }

        public void Save()
        {
            // Only a drag that really moved anything is saved; the wait cursor is forced for the
            // update and always reset afterwards.
            if (IsActive && !_isProcessing && _regionToResize != null)
            {
                _isProcessing = true;
                try
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, _regionToResize.GetType());
                    ViewModelService.UpdateViewModelAndQueryResult(_regionToResize, _regionToResize, false, null);
                }
                catch (Exception)
                {
                    // If the update fails, the region goes back to its original geometry.
                    Cancel();
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            _isProcessing = false;
        }

        public override void Cancel()
        {
            // Geometry is restored only after real movement, and the view model is then queried
            // again with the restored values.
            if (IsActive && _regionToResize != null)
            {
                _regionToResize.X = _originalPosition.X;
                _regionToResize.Y = _originalPosition.Y;
                _regionToResize.DX = _originalSize.X;
                _regionToResize.DY = _originalSize.Y;
                ViewModelService.QueryViewModel(_regionToResize, 0, null);
            }
            Reset();
        }

        /// <summary>
        /// The limits are set to 0 here, but each is set again on the next button down, or on the
        /// next move for composite maximums, before it is read.
        /// </summary>
        private void Reset()
        {
            _boundaryForCompositeResize = null;
            _regionToResize = null;
            _diagramRegions = null;
            _diagramNodes = null;
            _diagram = null;
            _isCompositeResize = false;
            _isComplexResizeX = false;
            _isComplexResizeY = false;
            _minRegionHeight = 0;
            _minRegionWidth = 0;
            _maxRegionHeight = 0;
            _maxRegionWidth = 0;
            _virtualDeltaX = 0;
            _virtualDeltaY = 0;
            ResetTruncationResidues();
            _isReady = false;
            _isProcessing = false;
            IsActive = false;
        }
        
        /// <summary>
        /// Clamps a length change to [minLength, maxLength] and returns the pointer-direction delta
        /// to apply, storing any overshoot as the axis's virtual delta.
        /// </summary>
        private double HandleVirtualDelta(double maxLength, double minLength, double oldLength, double nodeLengthDelta, bool handleHeight)
        {
            var signDLength = handleHeight ? _resizeMode.SignDHeight : _resizeMode.SignDWidth;
            var virtualDelta = handleHeight ? _virtualDeltaY : _virtualDeltaX;
            // Worked example with width 100, max 120 and sign +1: a delta of +30 gives sum 130,
            // virtual 10 and a result of 20 (width 120). Then -5 gives sum 125, virtual 5 and a
            // result of 0. Then -10 gives sum 115, virtual 0 and a result of -5 (width 115).
            var sum = oldLength + virtualDelta + nodeLengthDelta;
            var oldVirtualDelta = virtualDelta;
            var maxDefined = maxLength > -1;
            var minDefined = minLength > -1;
            if (maxDefined && sum > maxLength)
            {
                virtualDelta = sum - maxLength;
            } else if (minDefined && sum < minLength)
            {
                virtualDelta = sum - minLength;
            }
            else
            {
                virtualDelta = 0;
            }
            
            // The previous overshoot is added back, so pointer travel used to leave the limit
            // region is not applied to the length.
            var calculatedDelta = (nodeLengthDelta + oldVirtualDelta - virtualDelta) * signDLength;
            
            if (handleHeight)
            {
                _virtualDeltaY = virtualDelta;
                return calculatedDelta;
            }

            _virtualDeltaX = virtualDelta;
            return calculatedDelta;
        }
    }
}
