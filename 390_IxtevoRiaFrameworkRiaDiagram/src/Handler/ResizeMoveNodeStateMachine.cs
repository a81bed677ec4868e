/*
 * Drags a diagram node by one of its resize handles or by its body, rerouting the attached edges
 * live, and on release either saves the result or rolls everything back. A left press
 * (LeftButtonDown, then SelectDiagramElements) adjusts the selection, snapshots the node's
 * position and size plus every affected edge part's waypoints and labels, and arms the machine by
 * setting _isReady. Each move (MoveDiagramElements) turns the pointer change into truncated
 * deltas, clamps them against minimum sizes or the port outline, and passes them to the diagram's
 * routing strategy. The first real move sets IsActive. Release (PersistDiagramElements) confirms
 * and writes the changed view models. Cancel restores the snapshot, and ResetAfterPersist disarms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Each static instance keeps its own drag state in private fields, and that state is reused from
  /// one drag to the next, which is why SelectDiagramElements and the reset paths clear so much.
  /// </summary>
  public class ResizeMoveNodeStateMachine : BaseSemanticStateMachine
  {
    /// <summary>
    /// Always true: a move or resize changes stored geometry, so this handler only applies to views
    /// that can be written.
    /// </summary>
    public override bool ViewRequiresWriteAccessKind
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// The mode is fixed per instance. It supplies the width and height signs used when clamping,
    /// and it is passed to TryGetRoutingParameters to decide what gets moved or routed.
    /// </summary>
    private readonly ResizeMode _resizeMode;

    /// <summary>
    /// Private, so only the nine exposed instances exist, one per ResizeMode value.
    /// </summary>
    private ResizeMoveNodeStateMachine(ResizeMode resizeMode)
    {
      _resizeMode = resizeMode;
    }

    /// <summary>
    /// Holds the view models written by the last successful persist. It is cleared when a new
    /// selection starts and by Cancel, but ResetAfterPersist leaves it alone so callers can read it
    /// afterwards.
    /// </summary>
    public List<ViewModel> ChangedViewModels { get; private set; }

    #region Exposed Statics
    public static readonly ResizeMoveNodeStateMachine TopLeft = new ResizeMoveNodeStateMachine(ResizeMode.TopLeft);
    public static readonly ResizeMoveNodeStateMachine Top = new ResizeMoveNodeStateMachine(ResizeMode.Top);
    public static readonly ResizeMoveNodeStateMachine TopRight = new ResizeMoveNodeStateMachine(ResizeMode.TopRight);
    public static readonly ResizeMoveNodeStateMachine Left = new ResizeMoveNodeStateMachine(ResizeMode.Left);
    public static readonly ResizeMoveNodeStateMachine SimpleMove = new ResizeMoveNodeStateMachine(ResizeMode.SimpleMove);
    public static readonly ResizeMoveNodeStateMachine Right = new ResizeMoveNodeStateMachine(ResizeMode.Right);
    public static readonly ResizeMoveNodeStateMachine BottomLeft = new ResizeMoveNodeStateMachine(ResizeMode.BottomLeft);
    public static readonly ResizeMoveNodeStateMachine Bottom = new ResizeMoveNodeStateMachine(ResizeMode.Bottom);
    public static readonly ResizeMoveNodeStateMachine BottomRight = new ResizeMoveNodeStateMachine(ResizeMode.BottomRight);
    #endregion

    #region Semantic Events
    #region Semantic Event Params
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      /// <summary>
      /// Pointer position that SelectDiagramElements and MoveDiagramElements shift by the node's X
      /// and Y to get diagram coordinates.
      /// </summary>
      public Position Position { get; set; }
      public SemanticModifierKeys SemanticModifierKeys { get; set; }
    }
    public class MouseMoveEventParams : BaseSemanticEventParams
    {
      public Position Position { get; set; }
      public bool IsLeftButtonDown { get; set; }
    }
    public class LeftButtonUpEventParams : BaseSemanticEventParams
    {
    }
    #endregion
    #region Semantic Event Handler
    [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
    public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
    {
      LeftButtonDownEventParams leftButtonDownEventParams = semanticEventParams as LeftButtonDownEventParams;
      // While a persist or its confirmation dialog is running, further presses are swallowed.
      if (_isProcessing)
      {
        return HandlerResponse.Handled;
      }
      bool isNotCtrlLeft = leftButtonDownEventParams.SemanticModifierKeys != SemanticModifierKeys.CtrlLeft;
      bool isNotCtrlRight = leftButtonDownEventParams.SemanticModifierKeys != SemanticModifierKeys.CtrlRight;
      // A press without Ctrl while a drag is already armed or active aborts that drag and releases
      // capture. A press with Ctrl falls through instead.
      if ((_isReady || IsActive) && isNotCtrlLeft && isNotCtrlRight)
      {
        Cancel();
        return HandlerResponse.HandledReleaseCapture;
      }
      // A Ctrl press during an active drag is absorbed so the drag continues.
      if (IsActive)
      {
        return HandlerResponse.Handled;
      }
      GraphNodeViewModel nodeViewModel = leftButtonDownEventParams.ViewModel as GraphNodeViewModel;
      // Only graph nodes that this handler may act on and that are not read-only can be dragged.
      if (nodeViewModel == null || !CanInvokeForContextViewModel(nodeViewModel) || nodeViewModel.IsNodeReadOnly)
      {
        return HandlerResponse.Unhandled;
      }
      // Both Ctrl flags are passed on because they decide whether the selection is replaced,
      // extended or toggled.
      if (!SelectDiagramElements(nodeViewModel, leftButtonDownEventParams.Position, isNotCtrlLeft, isNotCtrlRight))
      {
        return HandlerResponse.Unhandled;
      }
      return HandlerResponse.HandledAndProcessEvents;
    }

    [SemanticEventHandler(SemanticEvents.MouseMove)]
    public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
    {
      MouseMoveEventParams mouseMoveEventParams = semanticEventParams as MouseMoveEventParams;
      // Moves only count while the left button is held, after a successful selection, and outside
      // a persist.
      if (mouseMoveEventParams.IsLeftButtonDown && _isReady && !_isProcessing)
      {
        if (!MoveDiagramElements(mouseMoveEventParams.ViewModel, mouseMoveEventParams.Position))
        {
          return HandlerResponse.Unhandled;
        }
        return HandlerResponse.Handled;
      }
      return HandlerResponse.Unhandled;
    }

    [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
    public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
    {
      LeftButtonUpEventParams mouseMoveEventParams = semanticEventParams as LeftButtonUpEventParams;
      // A release over a different view model is ignored. The node field is never cleared, so it
      // still identifies the last dragged node.
      if (mouseMoveEventParams.ViewModel != _nodeToResizeOrMove)
      {
        return HandlerResponse.Unhandled;
      }
      // The result is not used here. Capture is released whether the changes were written or
      // rolled back.
      PersistDiagramElements(mouseMoveEventParams.ViewModel);
      return HandlerResponse.HandledReleaseCapture;
    }
    #endregion
    #endregion

    #region Selection Calculation
    public bool SelectDiagramElements(GraphNodeViewModel nodeViewModel, Position position, bool isNotCtrlLeft, bool isNotCtrlRight)
    {
      // Drops the previous drag's result, because this instance is shared between drags.
      ChangedViewModels = null;
      _nodeToResizeOrMove = nodeViewModel;
      _diagram = _nodeToResizeOrMove.ParentDiagram;
      // The node and diagram fields are already overwritten when this check fails, but _isReady
      // stays false, so no move is processed.
      if (_diagram == null || _diagram.ViewModelState == ViewModelState.Deleted || _nodeToResizeOrMove.ViewModelState == ViewModelState.Deleted)
      {
        return false;
      }
      // The routing parameters list the nodes to move and the edge parts to move or reroute.
      // Without them nothing is armed.
      if (!_diagram.TryGetRoutingParameters(_nodeToResizeOrMove, _resizeMode, out _routingParam))
      {
        return false;
      }
      _routingParam.IsMoveOrResizeOfNode = true;
      // For a simple move of a port-like sub node, its side of the parent is recorded so
      // HandlePortVirtualDelta can lock one axis.
      if (_resizeMode == ResizeMode.SimpleMove && _nodeToResizeOrMove.IsSubNode())
      {
        _subNodeDirection = _nodeToResizeOrMove.GetSubNodeDirection();
      }
      _isReady = true;
      _isNodePositionValid = true;

      _diagram.BringToFront(_nodeToResizeOrMove);
      // Selection rules: an unselected node with no Ctrl becomes the only selection. An unselected
      // node with Ctrl is added, unless it is a sub node, and all sub nodes are dropped from the
      // result. A selected node with Ctrl is removed from the selection. A selected node without
      // Ctrl leaves the selection as it is. The drag is armed in all four cases.
      if (!_diagram.SelectedElements.Contains(_nodeToResizeOrMove))
      {
        if (isNotCtrlLeft && isNotCtrlRight)
        {
          _diagram.MakeNewSelection(new GraphNodeViewModel[] { _nodeToResizeOrMove });
        }
        else
        {
          if (!_nodeToResizeOrMove.IsSubNode())
          {
            List<ValidatingViewModel> selectedElements = new List<ValidatingViewModel>() { _nodeToResizeOrMove };
            selectedElements.AddRange(_diagram.SelectedElements.Cast<ValidatingViewModel>());

            // remove port nodes
            foreach (var nodeToRemove in selectedElements.OfType<GraphNodeViewModel>().Where(node => node.IsSubNode()).ToList())
            {
              selectedElements.Remove(nodeToRemove);
            }
            _diagram.MakeNewSelection(selectedElements);
          }
        }
      }
      else
      {
        // Ctrl on an already selected node toggles it out of the selection.
        if (!isNotCtrlLeft || !isNotCtrlRight)
        {
          var selectedElements = new List<ValidatingViewModel>();
          selectedElements.AddRange(_diagram.SelectedElements.Where(element => element != _nodeToResizeOrMove).Cast<ValidatingViewModel>());
          _diagram.MakeNewSelection(selectedElements);
        }
      }
      // Clears fractional leftovers from earlier drags so truncation starts from zero.
      base.ResetTruncationResidues();
      // Snapshot used only by Cancel. Label arrays are ordered edge, source, target for whole
      // edges; edge, common for topmost shared parts; and the unique label alone for unique parts.
      // Other parts keep only their waypoints.
      _originalEdgePartValues = new Dictionary<GraphEdgePartViewModel, OriginalEdgePartValues>();
      _originalEdgePartValues.Clear();
      foreach (GraphEdgePartViewModel epvm in _routingParam.EdgePartsToMove.Concat(_routingParam.EdgePartsToRoute))
      {
        OriginalEdgePartValues originalEdgePartValues = new OriginalEdgePartValues { originalWaypoints = epvm.WaypointsAsArray };
        if (epvm is GraphEdgeViewModel)
        {
          GraphEdgeViewModel edge = epvm.Edge;
          originalEdgePartValues.originalLabelInfos = new LabelInfo[]{LabelInfo.GetEdgeLabelInfo(edge),
                                                           LabelInfo.GetSourceLabelInfo(edge),
                                                           LabelInfo.GetTargetLabelInfo(edge)};
          originalEdgePartValues.originalEdgeLabelIndex = edge.EdgeLabelSegmentIndex;
        }
        else if (epvm.IsTopmostSharedPart)
        {
          GraphEdgeViewModel edge = epvm.Edge;
          originalEdgePartValues.originalLabelInfos = new LabelInfo[]{LabelInfo.GetEdgeLabelInfo(edge),
                                                           LabelInfo.GetCommonLabelInfo(edge)};
          originalEdgePartValues.originalEdgeLabelIndex = edge.EdgeLabelSegmentIndex;
        }
        else if (epvm is MultiEdgeUniquePartViewModel)
        {
          MultiEdgeUniquePartViewModel mepvm = epvm as MultiEdgeUniquePartViewModel;
          originalEdgePartValues.originalLabelInfos = new LabelInfo[]{LabelInfo.GetUniqueLabelInfo(mepvm)};
        }
        _originalEdgePartValues.Add(epvm, originalEdgePartValues);
      }
      // The pointer position is stored in diagram coordinates. For example, a pointer at (5,3) on
      // a node at (100,50) gives (105,53).
      _lastPosition = position;
      // Original geometry for Cancel. The size is kept in a Position, with X as width and Y as
      // height.
      _originalPosition = new Position(_nodeToResizeOrMove.X, _nodeToResizeOrMove.Y);
      _lastPosition.Offset(_nodeToResizeOrMove.X, _nodeToResizeOrMove.Y);
      _originalSize = new Position(_nodeToResizeOrMove.Width, _nodeToResizeOrMove.Height);
      // Virtual deltas hold pointer movement that the clamps have absorbed and not yet applied.
      _virtualDeltaX = 0;
      _virtualDeltaY = 0;
      return true;
    }
    #endregion

    #region Mouse Move Diagram
    public bool MoveDiagramElements(ViewModel nodeToResizeOrMove, Position position)
    {
      // Moves reported for any view model other than the dragged node are rejected.
      if (nodeToResizeOrMove != _nodeToResizeOrMove)
      {
        return false;
      }
      Position newPosition = position;
      // Uses the node's current X and Y, which the drag itself keeps changing, so the result stays
      // in diagram coordinates.
      newPosition.Offset(_nodeToResizeOrMove.X, _nodeToResizeOrMove.Y);
      double deltaX = newPosition.X - _lastPosition.X;
      double deltaY = newPosition.Y - _lastPosition.Y;
      // No motion returns early without setting IsActive, so a click with no movement never
      // reaches the persist step.
      if (deltaX == 0 && deltaY == 0)
      {
        return true;
      }
      IsActive = true;
      double truncatedDeltaX, truncatedDeltaY;
      // The base class releases only whole steps and keeps the remainder as a residue for later
      // moves. Because of this, _lastPosition still advances when nothing is applied.
      base.GetTruncatedDeltas(deltaX, deltaY, out truncatedDeltaX, out truncatedDeltaY);

      if (truncatedDeltaX != 0 || truncatedDeltaY != 0)
      {
        double oldHeight = _nodeToResizeOrMove.Height;
        double oldWidth = _nodeToResizeOrMove.Width;
        double actualDeltaX = truncatedDeltaX;
        double actualDeltaY = truncatedDeltaY;
        // Each sign is positive when this handle's pointer delta grows the node along that axis
        // and negative when it shrinks it. A zero product leaves the delta untouched in
        // HandleVirtualDelta.
        double nodeLengthDeltaX = truncatedDeltaX * _resizeMode.SignDWidth;
        double nodeLengthDeltaY = truncatedDeltaY * _resizeMode.SignDHeight;
        if (!(_nodeToResizeOrMove.IsSubNode()))
        {
          // The floor is the smaller of the default minimum and the current size. A node that is
          // already smaller than the default cannot shrink further, but it is not forced to grow.
          double minLength = Math.Min(_nodeToResizeOrMove.DefaultMinWidth, _nodeToResizeOrMove.Width);
          double minHeight = Math.Min(_nodeToResizeOrMove.DefaultMinExpandedHeight, _nodeToResizeOrMove.Height);
          if (minLength > _nodeToResizeOrMove.DefaultMinWidth)
          {
            _nodeToResizeOrMove.MinWidth = _nodeToResizeOrMove.DefaultMinWidth;
          }
          if (minHeight > _nodeToResizeOrMove.DefaultMinExpandedHeight)
          {
            _nodeToResizeOrMove.MinExpandedHeight = _nodeToResizeOrMove.DefaultMinExpandedHeight;
          }
          actualDeltaX = HandleVirtualDelta(minLength, oldWidth, actualDeltaX, nodeLengthDeltaX, false);
          actualDeltaY = HandleVirtualDelta(minHeight, oldHeight, actualDeltaY, nodeLengthDeltaY, true);
        }
        else
        {
          // Sub nodes are not resized. They slide along their parent's outline instead.
          HandlePortVirtualDelta(ref actualDeltaX, ref actualDeltaY);
        }

        if (actualDeltaX != 0 || actualDeltaY != 0)
        {
          try
          {
            // The routing strategy moves the nodes and reroutes the edges from DX and DY.
            _routingParam.DX = actualDeltaX;
            _routingParam.DY = actualDeltaY;
            _diagram.RoutingStrategy.RouteEdgesAndMoveNodes(_routingParam);

            // An overlapping position is not reverted here. It only changes the cursor and later
            // makes CanPersistRoutingChanges fail, so the release cancels.
            _isNodePositionValid = _nodeToResizeOrMove.SatisfiesNodeOverlapConstraint();
            if (_isNodePositionValid)
            {
              ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.DragConnectionNew, _nodeToResizeOrMove.GetType());
            }
            else
            {
              ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.DragConnectionInvalid, _nodeToResizeOrMove.GetType());
            }
          }
          catch (Exception)
          {
            // Any routing failure rolls back to the snapshot and ends the drag, and the method
            // still returns true.
            Cancel();
          }
        }
      }
      _lastPosition = newPosition;
      // The side is refreshed on every move, so a port that has turned a corner locks the other
      // axis from then on.
      _subNodeDirection = _nodeToResizeOrMove.GetSubNodeDirection();
      return true;
    }
    #endregion

    #region LeftButtonUp Diagram
    public bool PersistDiagramElements(ViewModel nodeToResizeOrMove)
    {
      // The normal release path, which writes the changes after confirmation.
      return PersistDiagramElements(nodeToResizeOrMove, true);
    }

    /// <summary>
    /// With withPersist false, the node keeps its dragged geometry and only the drag state is
    /// cleared, because ResetAfterPersist restores nothing.
    /// </summary>
    public bool PersistDiagramElements(ViewModel nodeToResizeOrMove, bool withPersist)
    {
      if (nodeToResizeOrMove != _nodeToResizeOrMove)
      {
        return false;
      }
      // The drag cursor is removed before any confirmation dialog appears.
      ViewModelService.CursorService.DeleteOverrideCursor();

      if (withPersist)
      {
        // Fails when there was no real move, when a persist is already running, when the node
        // differs, or when the last position overlapped. In each case the geometry is rolled back.
        if (!CanPersistRoutingChanges(nodeToResizeOrMove))
        {
          Cancel();
          return false;
        }
        // This step may cancel on its own (declined dialog or save error), yet the method still
        // resets and returns true.
        PersistRoutingChanges();
      }
      ResetAfterPersist();

      return true;
    }
    public bool CanPersistRoutingChanges(ViewModel nodeToResizeOrMove)
    {
      // IsActive is only set by an actual move, so a press and release without motion is never
      // written.
      return IsActive && !_isProcessing && nodeToResizeOrMove == _nodeToResizeOrMove && _isNodePositionValid;
    }

    public void ResetAfterPersist()
    {
      // Clears _isProcessing, which Cancel leaves set, so a cancelled persist also unblocks new
      // presses here.
      _isProcessing = false;
      _routingParam = null;
      _virtualDeltaX = 0;
      _virtualDeltaY = 0;
      _subNodeDirection = Direction.Undetermined;
      if (_originalEdgePartValues != null)
      {
        _originalEdgePartValues.Clear();
      }
      _isNodePositionValid = true;
      _isReady = false;
      IsActive = false;
    }

    private void PersistRoutingChanges()
    {
      // Blocks presses and moves while the dialog and the save run. ResetAfterPersist clears it
      // afterwards.
      _isProcessing = true;
      HashSet<NodeReferenceViewModel> addedNodeRefs = new HashSet<NodeReferenceViewModel>();
      HashSet<NodeReferenceViewModel> deletedNodeRefs = new HashSet<NodeReferenceViewModel>();
      // The two sets are filled through RefreshNodeContext and are only read by the confirmation
      // check.
      List<ViewModel> changedViewModels = CollectChangedViewModels(addedNodeRefs, deletedNodeRefs);

      string confirmMessage, confirmTitle;
      // The user is asked only when the update handler supplies a message. Declining rolls back
      // and reloads the diagram.
      if (GetUpdateConfirmMessage(changedViewModels, addedNodeRefs, deletedNodeRefs, out confirmMessage, out confirmTitle) && !ViewModelService.ViewService.Confirm(confirmMessage, confirmTitle))
      {
        Cancel();
        if (_diagram != null)
        {
          ViewModelService.RefreshViewModel(_diagram);
        }
        return;
      }
      PersistRoutingChanges(changedViewModels);
    }

    /// <summary>
    /// Writes without confirmation. It needs _nodeToResizeOrMove to be set, because its type
    /// selects the wait cursor.
    /// </summary>
    public void PersistRoutingChanges(List<ViewModel> changedViewModels)
    {
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, _nodeToResizeOrMove.GetType());
        UpdateAndQueryChangedViewModels(changedViewModels);
        // Set only after the update succeeds, so a failure leaves ChangedViewModels as
        // CollectChangedViewModels left it until Cancel clears it.
        ChangedViewModels = changedViewModels;
      }
      catch (MultiUserException)
      {
        Cancel();
        ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser"));
        if (_diagram != null)
        {
          ViewModelService.RefreshViewModel(_diagram);
        }
        return;
      }
      catch (Exception ex)
      {
        Cancel();
        ErrorProvider.Instance.AddError(ex);
        if (_diagram != null)
        {
          ViewModelService.RefreshViewModel(_diagram);
        }
        return;
      }
      finally
      {
        // Runs on success and on both error paths, so the wait cursor never lingers.
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// With no update handler on the diagram, the result is false with null outputs and no dialog
    /// is shown.
    /// </summary>
    public bool GetUpdateConfirmMessage(List<ViewModel> changedViewModels, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs, out string confirmMessage, out string confirmTitle)
    {
      confirmMessage = null;
      confirmTitle = null;
      if (_diagram.ResizeMoveNodeUpdateHandler != null)
      {
        return _diagram.ResizeMoveNodeUpdateHandler.GetConfirmMessage(new List<GraphNodeViewModel>() { _nodeToResizeOrMove }, changedViewModels, addedNodeRefs, deletedNodeRefs, out confirmMessage, out confirmTitle);
      }
      return false;
    }
    private void UpdateAndQueryChangedViewModels(List<ViewModel> changedViewModels)
    {
      if (_diagram.ResizeMoveNodeUpdateHandler != null)
      {
        // The same list is passed as both arguments, so refreshed results land in the list that
        // was sent.
        _diagram.ResizeMoveNodeUpdateHandler.UpdateAndQueryChangedViewModels(changedViewModels, changedViewModels);
      }
      else
      {
        ViewModelService.UpdateAndQueryViewModels(changedViewModels, changedViewModels, false);
      }
    }
    public List<ViewModel> CollectChangedViewModels(HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs)
    {
      // Edge parts touching a tiny node get their constraints forced before saving. The node
      // checked depends on the part kind: source then target for whole edges, the common node for
      // topmost shared parts, and the unique node for unique parts.
      foreach (GraphEdgePartViewModel ep in _routingParam.EdgePartsToRoute)
      {
        GraphEdgeViewModel edge = ep.Edge;
        bool isTinyNode = false;
        GraphNodeViewModel gnvm;
        if (ep is GraphEdgeViewModel)
        {
          gnvm = edge.GetSourceNode();
          isTinyNode = gnvm != null && gnvm.IsTinyNode;
          if (!isTinyNode)
          {
            gnvm = edge.GetTargetNode();
            isTinyNode = gnvm != null && gnvm.IsTinyNode;
          }
        }
        else if (ep.IsTopmostSharedPart)
        {
          gnvm = edge.GetCommonNode();
          isTinyNode = gnvm != null && gnvm.IsTinyNode;
        }
        else if (ep is MultiEdgeUniquePartViewModel)
        {
          gnvm = (ep as MultiEdgeUniquePartViewModel).GetUniqueNode();
          isTinyNode = gnvm != null && gnvm.IsTinyNode;
        }
        if (isTinyNode)
        {
          _diagram.RoutingStrategy.ForceEdgeConstraints(ep, true);
        }
      }
      // The changed set is the moved nodes, the owning edges of every moved or rerouted part, and
      // whatever RefreshNodeContext adds. Distinct removes repeats, because several parts can
      // share one edge.
      List<ViewModel> changedViewModels = new List<ViewModel>();
      changedViewModels.AddRange(_routingParam.NodesToMove);
      changedViewModels.AddRange(_routingParam.EdgePartsToMove.Select(ep => ep.Edge));
      changedViewModels.AddRange(_routingParam.EdgePartsToRoute.Select(ep => ep.Edge));
      changedViewModels.AddRange(_diagram.RefreshNodeContext(changedViewModels, addedNodeRefs, deletedNodeRefs));
      changedViewModels = changedViewModels.Distinct().ToList();
      ChangedViewModels = changedViewModels;
      return changedViewModels;
    }

    #endregion

    #region Virtual Movement Helpers
    /// <summary>
    /// Clamps a resize at the minimum length and banks the overshoot. Example with old 50, min 40
    /// and nodeLengthDelta -15: 35 is below 40, so 5 is banked and the actual delta becomes 10 with
    /// the pointer's sign. When growing, banked amounts are paid back first: with 10 banked and
    /// actualDelta -4, the bank drops to 6 and nothing moves. With actualDelta -15, the delta
    /// becomes -5 and the bank drops to 0.
    /// </summary>
    private double HandleVirtualDelta(double minLength, double oldLength, double actualDelta, double nodeLengthDelta, bool handleHeight)
    {
      double virtualDelta = handleHeight ? _virtualDeltaY : _virtualDeltaX;
      if (nodeLengthDelta > 0)
      {
        if (virtualDelta > 0)
        {
          if (Math.Abs(actualDelta) > virtualDelta)
          {
            actualDelta -= virtualDelta * Math.Sign(actualDelta);
            virtualDelta = 0;
          }
          else
          {
            virtualDelta -= Math.Abs(actualDelta);
            actualDelta = 0;
          }
        }
      }
      else if (nodeLengthDelta < 0)
      {
        if ((oldLength + nodeLengthDelta) < minLength)
        {
          virtualDelta += minLength - (oldLength + nodeLengthDelta);
          actualDelta = (oldLength - minLength) * Math.Sign(actualDelta);
        }
      }
      // The bank is per axis and persists across moves until the drag is reset or cancelled.
      if (handleHeight)
      {
        _virtualDeltaY = virtualDelta;
      }
      else
      {
        _virtualDeltaX = virtualDelta;
      }

      return actualDelta;
    }

    /// <summary>
    /// Keeps a dragged port on its parent's outline. The candidate position is the port position
    /// plus the banked and new deltas, checked against two bands built from the parent's size,
    /// CornerMargin and the port offset.
    /// </summary>
    private void HandlePortVirtualDelta(ref double actualDeltaX, ref double actualDeltaY)
    {
      double virtualDeltaX = _virtualDeltaX + actualDeltaX;
      double virtualDeltaY = _virtualDeltaY + actualDeltaY;
      double portOffset = _nodeToResizeOrMove.SubNodePositionOffset;
      GraphNodeViewModel parentNode = _nodeToResizeOrMove.ParentViewModel as GraphNodeViewModel;
      Position originalPortPosition = _nodeToResizeOrMove.GetSubNodePosition();
      Position newPortPosition = originalPortPosition.Clone();
      newPortPosition.X += virtualDeltaX;
      newPortPosition.Y += virtualDeltaY;
      Rectangle left = new Rectangle(-1 * portOffset, parentNode.CornerMargin, parentNode.Width + portOffset, parentNode.VisibleHeight - parentNode.CornerMargin);
      Rectangle top = new Rectangle(parentNode.CornerMargin, -1 * portOffset, parentNode.Width - parentNode.CornerMargin, parentNode.VisibleHeight + portOffset);

      // Inside a band, the whole candidate offset is banked, and the axis across the port's side
      // is held back. Example: a port on the left or right side keeps its X movement banked and
      // applies Y.
      if ((left.Contains(newPortPosition, true) || top.Contains(newPortPosition, true)))
      {
        //normal dragging
        _virtualDeltaX = virtualDeltaX;
        _virtualDeltaY = virtualDeltaY;

        //just block delta in one direction, if moving along the edge
        if (_subNodeDirection == Direction.Left || _subNodeDirection == Direction.Right)
        {
          actualDeltaX = 0;
          _virtualDeltaY = 0;
        }

        if (_subNodeDirection == Direction.Bottom || _subNodeDirection == Direction.Top)
        {
          actualDeltaY = 0;
          _virtualDeltaX = 0;
        }
      }
      else
      {
        //changing dragging direction
        Position newPos = newPortPosition.Clone();
        // Outside both bands, the port is snapped to the nearest side or corner position. Example
        // with width 100, margin 10, offset 5 and candidate X -20: the snapped X is -5, and -15
        // stays banked.
        if ((newPortPosition.X <= parentNode.CornerMargin))
        {
          newPos.X = -1 * portOffset;
        }
        if ((newPortPosition.Y <= parentNode.CornerMargin))
        {
          if (newPortPosition.X <= parentNode.CornerMargin || newPortPosition.X >= (parentNode.Width - parentNode.CornerMargin))
          {
            newPos.Y = parentNode.CornerMargin;
          }
          else
          {
            newPos.Y = -1 * portOffset;
          }
        }
        if ((newPortPosition.X >= parentNode.Width - parentNode.CornerMargin))
        {
          newPos.X = parentNode.Width + portOffset;
        }
        if ((newPortPosition.Y >= parentNode.VisibleHeight - parentNode.CornerMargin))
        {
          if (newPortPosition.X <= parentNode.CornerMargin || newPortPosition.X >= (parentNode.Width - parentNode.CornerMargin))
          {
            newPos.Y = parentNode.VisibleHeight - parentNode.CornerMargin;
          }
          else
          {
            newPos.Y = parentNode.VisibleHeight + portOffset;
          }
        }

        //apply moving
        actualDeltaX = newPos.X - originalPortPosition.X;
        actualDeltaY = newPos.Y - originalPortPosition.Y;
        _virtualDeltaX = newPortPosition.X - newPos.X;
        _virtualDeltaY = newPortPosition.Y - newPos.Y;
      }
    }
    #endregion

    #region Cancel and Persist
    /// <summary>
    /// Geometry is restored only if a move has happened. Every call disarms, clears residues and
    /// drops ChangedViewModels, but _isProcessing and the node field are kept.
    /// </summary>
    public override void Cancel()
    {
      if (IsActive && _nodeToResizeOrMove != null)
      {
        _nodeToResizeOrMove.X = _originalPosition.X;
        _nodeToResizeOrMove.Y = _originalPosition.Y;
        _nodeToResizeOrMove.Width = _originalSize.X;
        _nodeToResizeOrMove.Height = _originalSize.Y;

        foreach (var keyvalPair in _originalEdgePartValues)
        {
          var epvm = keyvalPair.Key;
          var originalEdgePartValues = keyvalPair.Value;
          // The label arrays are read by the same index order used when they were captured in
          // SelectDiagramElements.
          epvm.WaypointsAsArray = originalEdgePartValues.originalWaypoints;
          if (epvm is GraphEdgeViewModel)
          {
            GraphEdgeViewModel edge = epvm.Edge;
            LabelInfo.SetEdgeLabelInfo(edge, originalEdgePartValues.originalLabelInfos[0]);
            LabelInfo.SetSourceLabelInfo(edge, originalEdgePartValues.originalLabelInfos[1]);
            LabelInfo.SetTargetLabelInfo(edge, originalEdgePartValues.originalLabelInfos[2]);
            edge.EdgeLabelSegmentIndex = originalEdgePartValues.originalEdgeLabelIndex;
          }
          else if (epvm.IsTopmostSharedPart)
          {
            GraphEdgeViewModel edge = epvm.Edge;
            LabelInfo.SetEdgeLabelInfo(edge, originalEdgePartValues.originalLabelInfos[0]);
            LabelInfo.SetCommonLabelInfo(edge, originalEdgePartValues.originalLabelInfos[1]);
            edge.EdgeLabelSegmentIndex = originalEdgePartValues.originalEdgeLabelIndex;
          }
          else if (epvm is MultiEdgeUniquePartViewModel)
          {
            LabelInfo.SetUniqueLabelInfo(epvm as MultiEdgeUniquePartViewModel, originalEdgePartValues.originalLabelInfos[0]);
          }
        }
      }
      if (_originalEdgePartValues != null)
      {
        _originalEdgePartValues.Clear();
      }
      IsActive = false;
      _isReady = false;
      _routingParam = null;
      base.ResetTruncationResidues();
      ChangedViewModels = null;
    }
    #endregion
    /// <summary>
    /// Left set after a drag ends, so LeftButtonUp and the persist methods can still compare
    /// against it.
    /// </summary>
    private GraphNodeViewModel _nodeToResizeOrMove;
    private RoutingParam _routingParam;
    private DiagramViewModel _diagram;

    private Position _originalPosition;
    private Position _originalSize;
    private Dictionary<GraphEdgePartViewModel, OriginalEdgePartValues> _originalEdgePartValues;
    /// <summary>
    /// Last pointer position in diagram coordinates. Each move measures its delta from here.
    /// </summary>
    private Position _lastPosition;
    /// <summary>
    /// Pointer movement absorbed by a minimum-size clamp or port snapping, per axis.
    /// </summary>
    private double _virtualDeltaX;
    private double _virtualDeltaY;
    /// <summary>
    /// Set by a successful selection and required before moves are processed.
    /// </summary>
    private bool _isReady;
    private bool _isProcessing;
    /// <summary>
    /// Result of the last overlap check. It must be true for the release to persist.
    /// </summary>
    private bool _isNodePositionValid;
    private Direction _subNodeDirection;

    /// <summary>
    /// Per edge part snapshot that Cancel writes back. The label index is only captured for whole
    /// edges and topmost shared parts.
    /// </summary>
    private class OriginalEdgePartValues
    {
      public Position[] originalWaypoints;
      public LabelInfo[] originalLabelInfos;
      public int originalEdgeLabelIndex;
    }
  }
}
