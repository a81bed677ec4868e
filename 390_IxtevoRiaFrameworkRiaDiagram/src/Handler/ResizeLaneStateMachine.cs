/*
 * Drives interactive resizing of a diagram lane by dragging its top or left edge. A left-button
 * press on a lane validates it, picks one of three modes from the modifier keys, snapshots the
 * diagram's nodes and regions, and computes length limits. Each mouse move turns pointer travel
 * along the lane's axis into a delta, clamps it against those limits, and passes lane, region and
 * node changes to the diagram's routing strategy. Releasing the button saves the touched view
 * models through the view-model service. Because the Top and Left instances are static and reused,
 * all drag state lives in fields that Reset clears between drags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// State machine for one lane edge. The constructor is private, so the static Top and Left fields
  /// are the instances this class creates.
  /// </summary>
  public class ResizeLaneStateMachine : BaseSemanticStateMachine
  {
    private const SemanticModifierKeys PUSH_TOP_LEFT_KEYS = SemanticModifierKeys.AltLeft | SemanticModifierKeys.CtrlLeft;
    private const SemanticModifierKeys PUSH_BOTTOM_RIGHT_KEYS = SemanticModifierKeys.CtrlRight | SemanticModifierKeys.AltRight;
    public static readonly ResizeLaneStateMachine Top = new ResizeLaneStateMachine(ResizeMode.Top);
    public static readonly ResizeLaneStateMachine Left = new ResizeLaneStateMachine(ResizeMode.Left);
    private readonly ResizeMode _resizeMode;
    /// <summary>
    /// The three limit fields start at -1, which HandleVirtualDelta reads as "no limit". Only the
    /// fields that fit the chosen mode are filled on press.
    /// </summary>
    private double _maxRegionWidth = -1;
    private double _maxLaneWidth = -1;
    private double _minLaneWidth = -1;
    /// <summary>
    /// Nodes whose positions follow the drag. The list is empty in ShiftSplitter mode, so no node
    /// routing happens then.
    /// </summary>
    private IList<GraphNodeViewModel> _nodesToMove;
    private RoutingParam _routingParam;
    private IList<GraphNodeViewModel> _diagramNodes;
    private IList<RegionViewModel> _diagramRegions;
    private LaneViewModel _laneToResize;
    private LaneViewModel _affectedPreviousLane;
    private RegionViewModel _laneRegion;
    private DiagramViewModel _diagram;
    /// <summary>
    /// The edge opposite the dragged one: Bottom for vertical lanes and Right otherwise. It is used
    /// for the lane on the other side of the splitter.
    /// </summary>
    private ResizeMode _inverseResizeMode;
    /// <summary>
    /// Added to pointer coordinates by GetCurrentStartValue so that start values are measured in
    /// diagram space.
    /// </summary>
    private double _offsetToDiagramOrigin;
    /// <summary>
    /// True for vertical lanes. Every delta then applies to height and Y instead of width and X.
    /// </summary>
    private bool _handlesHeight;
    private double _originalStart;
    private double _originalWidth;
    private double _lastStart;
    /// <summary>
    /// The virtual deltas hold pointer travel that a limit swallowed on an earlier move. They are
    /// carried forward so the edge stays put until the pointer comes back past the limit.
    /// </summary>
    private double _virtualDeltaX;
    private double _virtualDeltaY;
    private bool _isReady;
    /// <summary>
    /// Set while Save talks to the service. Move ignores events during that time, and Save will not
    /// start again.
    /// </summary>
    private bool _isProcessing;
    private int _resizeLevel;
    private LaneResizeMode _laneResizeMode;

    private ResizeLaneStateMachine(ResizeMode resizeMode)
    {
      this._resizeMode = resizeMode;
    }

    /// <summary>
    /// Resizing edits the lane model, so this handler needs a view with write access.
    /// </summary>
    public override bool ViewRequiresWriteAccessKind
    {
      get
      {
        return true;
      }
    }

    [SemanticEventHandler(new SemanticEvents[] {SemanticEvents.MouseLeftButtonDown})]
    public override HandlerResponse LeftButtonDown(
      BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
    {
      // A second press while a drag is active aborts that drag instead of starting a new one.
      if (this.IsActive)
      {
        this.Cancel();
        return HandlerResponse.Cancel;
      }
      if (!this.IsActive)
      {
      ResizeLaneStateMachine.LeftButtonDownEventParams eventParams = semanticEventParams as ResizeLaneStateMachine.LeftButtonDownEventParams;
      if (eventParams == null || !(eventParams.ViewModel is LaneViewModel) || this._resizeMode != ResizeMode.Top && this._resizeMode != ResizeMode.Left)
        return HandlerResponse.Unhandled;
      LaneViewModel viewModel = eventParams.ViewModel as LaneViewModel;
      // Refuses lanes with no parent, a read-only lane, or any out-of-sync state on the lane, its
      // parent, its child lanes or its node references. Also refuses lanes the context check
      // rejects.
      if (viewModel.ParentViewModel == null || viewModel.ParentViewModel.ViewModelState == ViewModelState.OutOfSync || (viewModel.ViewModelState == ViewModelState.OutOfSync || !this.CanInvokeForContextViewModel(viewModel)) || (viewModel.IsLaneReadOnly || viewModel.ChildLanes.Any<LaneViewModel>(l => l.ViewModelState == ViewModelState.OutOfSync) || viewModel.NodeReferences.Any<NodeReferenceViewModel>(n => n.ViewModelState == ViewModelState.OutOfSync)))
        return HandlerResponse.Unhandled;
      this._isReady = true;
      this.ResetTruncationResidues();
      this._laneToResize = viewModel;
      this._affectedPreviousLane = this._laneToResize.PreviousSiblingLane;
      this._laneRegion = viewModel.Region;
      this._diagram = this._laneRegion.ParentDiagram;
      // The node and region lists are copied once here. The limit calculations below work on this
      // snapshot rather than on the live collections.
      this._diagramNodes = this._diagram.Nodes.ToList<GraphNodeViewModel>();
      this._diagramRegions = this._diagram.Regions.ToList<RegionViewModel>();
      this._handlesHeight = this._laneToResize.Orientation == OrientationKind.Vertical;
      this._offsetToDiagramOrigin = this._laneToResize.LaneOffsetToDiagramOrigin;
      this._inverseResizeMode = this._handlesHeight ? ResizeMode.Bottom : ResizeMode.Right;
      // The modifier-key bits pick the mode. The first test is checked first, so if both groups of
      // keys are held, PushTopLeft wins.
      if ((6 & (int) eventParams.SemanticModifierKeys) != 0)
      {
        this._laneResizeMode = ResizeLaneStateMachine.LaneResizeMode.PushTopLeft;
        // In PushTopLeft, nodes in the earlier sibling lanes (searched up through parent levels)
        // move with the edge. Without routing parameters for them the press is not handled.
        this._nodesToMove = LaneViewModel.NodesFromLanesRecursive(_diagram.Nodes, viewModel.PreviousSiblingLanesRecursiveUpStairs).ToList<GraphNodeViewModel>();
        if (!this._diagram.TryGetRoutingParameters(_nodesToMove, ResizeMode.SimpleMove, out this._routingParam))
          return HandlerResponse.Unhandled;
        // The dragged lane's own minimum, plus a maximum for the whole region, because pushing
        // grows or shrinks the region.
        this._minLaneWidth = this._laneToResize.GetCalculatedMinWidth(_diagramNodes, this._resizeMode, this._offsetToDiagramOrigin);
        this._maxRegionWidth = this._handlesHeight ? this._laneRegion.GetCalculatedMaxHeight(_diagramNodes, _diagramRegions, this._resizeMode) : this._laneRegion.GetCalculatedMaxWidth(_diagramNodes, _diagramRegions, this._resizeMode);
      }
      else if ((192 & (int) eventParams.SemanticModifierKeys) != 0)
      {
        this._laneResizeMode = ResizeLaneStateMachine.LaneResizeMode.PushBottomRight;
        // In PushBottomRight, the dragged lane and every lane after it (up through parent levels)
        // move, so the nodes in all of them are gathered.
        List<LaneViewModel> laneViewModelList = this._laneToResize.FollowingSiblingLanesRecursiveUpStairs.ToList<LaneViewModel>();
        laneViewModelList.Add(this._laneToResize);
        this._nodesToMove = LaneViewModel.NodesFromLanesRecursive(_diagram.Nodes, laneViewModelList).ToList<GraphNodeViewModel>();
        if (!this._diagram.TryGetRoutingParameters(_nodesToMove, ResizeMode.SimpleMove, out this._routingParam))
          return HandlerResponse.Unhandled;
        // Here the previous lane is the one whose length changes, so its minimum is measured from
        // its far edge using the inverse mode.
        this._minLaneWidth = this._affectedPreviousLane.GetCalculatedMinWidth(_diagramNodes, this._inverseResizeMode, this._offsetToDiagramOrigin);
        this._maxRegionWidth = this._handlesHeight ? this._laneRegion.GetCalculatedMaxHeight(_diagramNodes, _diagramRegions, this._inverseResizeMode) : this._laneRegion.GetCalculatedMaxWidth(_diagramNodes, _diagramRegions, this._inverseResizeMode);
      }
      else
      {
        this._laneResizeMode = ResizeLaneStateMachine.LaneResizeMode.ShiftSplitter;
        this._nodesToMove = new Collection<GraphNodeViewModel>();
        this._minLaneWidth = this._laneToResize.GetCalculatedMinWidth(_diagramNodes, this._resizeMode, this._offsetToDiagramOrigin);
        // In ShiftSplitter mode the lane's length is capped so that the previous sibling lane
        // keeps enough room. No nodes move.
        this._maxLaneWidth = this._laneToResize.GetCalculatedMaxWidth(_diagramNodes, this._affectedPreviousLane, this._inverseResizeMode, this._offsetToDiagramOrigin);
      }
      this._resizeLevel = this._laneToResize.ChildLevel;
      this._originalWidth = this._laneToResize.Width;
      // This runs after _laneResizeMode is set, because GetCurrentStartValue adds the region
      // origin only for the push modes.
      this._originalStart = this.GetCurrentStartValue(new Position(0.0, 0.0), this._laneToResize.Start);
      // The baseline is the press position, so the first move's delta is measured from where the
      // button went down.
      this._lastStart = this.GetCurrentStartValue(eventParams.Position, this._laneToResize.Start);
      this._virtualDeltaX = 0.0;
      this._virtualDeltaY = 0.0;
      // Captures the mouse so that later moves and the release reach this handler.
      return HandlerResponse.HandledSetCaptureAndProcessEvents;
      }
      return HandlerResponse.Handled;
    }

    [SemanticEventHandler(new SemanticEvents[] {SemanticEvents.MouseMove})]
    public override HandlerResponse Move(
      BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
    {
      ResizeLaneStateMachine.MouseMoveEventParams eventParams = semanticEventParams as ResizeLaneStateMachine.MouseMoveEventParams;
      // Only drag moves over the same lane, with the button still held, after a valid press and
      // outside a save, are processed.
      if (eventParams == null || eventParams.ViewModel != this._laneToResize || (!eventParams.IsLeftButtonDown || !this._isReady) || this._isProcessing)
        return HandlerResponse.Unhandled;
      // The first lane has no previous sibling, so its leading edge cannot be dragged.
      if (this._affectedPreviousLane == null || this._resizeMode != ResizeMode.Left && this._resizeMode != ResizeMode.Top)
        return HandlerResponse.Unhandled;
      double start = this.GetCurrentStartValue(eventParams.Position, this._laneToResize.Start);
      double rawDelta = start - this._lastStart;
      if (rawDelta == 0.0)
        return HandlerResponse.Handled;
      // The drag counts as active only after the first real movement. A plain click therefore
      // makes Save and Cancel do nothing.
      this.IsActive = true;
      double deltaX;
      double deltaY;
      // Only the X output is used. It carries the delta along the lane's axis whatever the
      // orientation, because the raw delta was fed in as X.
      this.GetTruncatedDeltas(rawDelta, 0.0, out deltaX, out deltaY);
      if (deltaX != 0.0)
      {
        RegionViewModel regionViewModel = null;
        List<LaneResizeParam> laneResizeParamList = new List<LaneResizeParam>();
        ResizeMode resizeMode;
        double checkForMin;
        double oldLengths;
        double minLength;
        double maxLength;
        switch (this._laneResizeMode)
        {
          case ResizeLaneStateMachine.LaneResizeMode.ShiftSplitter:
            laneResizeParamList.Add(new LaneResizeParam()
            {
              Lane = this._laneToResize,
              Action = ResizeAction.ShiftAndResize,
              Mode = this._resizeMode
            });
            laneResizeParamList.Add(new LaneResizeParam()
            {
              Lane = this._affectedPreviousLane,
              Action = ResizeAction.Resize,
              Mode = this._inverseResizeMode
            });
            // Child lanes of the previous lane that touch the moving edge are resized along with
            // it.
            using (IEnumerator<LaneViewModel> enumerator = this._affectedPreviousLane.GetListOfAffectedChildLanes(deltaX, this._inverseResizeMode, this._resizeLevel).GetEnumerator())
            {
              while (enumerator.MoveNext())
              {
                LaneViewModel current = enumerator.Current;
                laneResizeParamList.Add(new LaneResizeParam()
                {
                  Lane = current,
                  Action = ResizeAction.Resize,
                  Mode = this._inverseResizeMode
                });
              }
            }
            using (IEnumerator<LaneViewModel> enumerator = this._laneToResize.GetListOfAffectedChildLanes(deltaX, this._resizeMode, this._resizeLevel).GetEnumerator())
            {
              while (enumerator.MoveNext())
              {
                LaneViewModel current = enumerator.Current;
                // A child lane at start 0 is shifted. Other child lanes get the inverse shift.
                ResizeAction action = current.Start == 0.0 ? ResizeAction.Shift : ResizeAction.InverseShift;
                laneResizeParamList.Add(new LaneResizeParam()
                {
                  Lane = current,
                  Action = action,
                  Mode = this._resizeMode
                });
              }
              // ShiftSplitter checks the dragged lane's width against the maximum lane width. The
              // minimum is checked against the same width.
              oldLengths = this._maxLaneWidth;
              resizeMode = this._resizeMode;
              minLength = this._laneToResize.Width;
              maxLength = this._laneToResize.Width;
              // The delta is multiplied by the edge's sign. This lets HandleVirtualDelta add it
              // straight to a length: moving a top or left edge outward gives a growth.
              checkForMin = deltaX * (this._handlesHeight ? _resizeMode.SignDHeight : _resizeMode.SignDWidth);
              break;
            }
          case ResizeLaneStateMachine.LaneResizeMode.PushBottomRight:
            regionViewModel = this._laneToResize.Region;
            laneResizeParamList.Add(new LaneResizeParam()
            {
              Lane = this._affectedPreviousLane,
              Action = ResizeAction.Resize,
              Mode = this._inverseResizeMode
            });
            // Every ancestor lane of the dragged lane grows or shrinks with the previous lane.
            foreach (LaneViewModel fromLane in (IEnumerable<LaneViewModel>) this._laneToResize.ParentLanes)
            {
              laneResizeParamList.Add(new LaneResizeParam()
              {
                Lane = fromLane,
                Action = ResizeAction.Resize,
                Mode = this._inverseResizeMode
              });
            }
            // All lanes after the previous lane shift as a block, so the region changes size at
            // its far edge.
            foreach (LaneViewModel fromLane in _affectedPreviousLane.FollowingSiblingLanesRecursiveUpStairs)
            {
              laneResizeParamList.Add(new LaneResizeParam()
              {
                Lane = fromLane,
                Action = ResizeAction.Shift,
                Mode = this._resizeMode
              });
            }
            using (IEnumerator<LaneViewModel> enumerator = this._affectedPreviousLane.GetListOfAffectedChildLanes(deltaX, this._inverseResizeMode, this._resizeLevel).GetEnumerator())
            {
              while (enumerator.MoveNext())
              {
                LaneViewModel current = enumerator.Current;
                laneResizeParamList.Add(new LaneResizeParam()
                {
                  Lane = current,
                  Action = ResizeAction.Resize,
                  Mode = this._inverseResizeMode
                });
              }
              // PushBottomRight checks the region's extent against the maximum region size, and
              // the previous lane's width against the minimum.
              oldLengths = this._maxRegionWidth;
              resizeMode = this._inverseResizeMode;
              minLength = this._affectedPreviousLane.Width;
              maxLength = this._handlesHeight ? this._laneRegion.DY : this._laneRegion.DX;
              checkForMin = deltaX * (this._handlesHeight ? _inverseResizeMode.SignDHeight : _inverseResizeMode.SignDWidth);
              break;
            }
          case ResizeLaneStateMachine.LaneResizeMode.PushTopLeft:
            regionViewModel = this._laneToResize.Region;
            laneResizeParamList.Add(new LaneResizeParam()
            {
              Lane = this._laneToResize,
              Action = ResizeAction.Resize,
              Mode = this._resizeMode
            });
            foreach (LaneViewModel fromLane in (IEnumerable<LaneViewModel>) this._laneToResize.ParentLanes)
            {
              laneResizeParamList.Add(new LaneResizeParam()
              {
                Lane = fromLane,
                Action = ResizeAction.Resize,
                Mode = this._resizeMode
              });
            }
            // Following lanes get the inverse shift so they stay in place while the region moves
            // at its top or left edge.
            foreach (LaneViewModel fromLane in _laneToResize.FollowingSiblingLanesRecursiveUpStairs)
            {
              laneResizeParamList.Add(new LaneResizeParam()
              {
                Lane = fromLane,
                Action = ResizeAction.InverseShift,
                Mode = this._resizeMode
              });
            }
            using (IEnumerator<LaneViewModel> enumerator = this._laneToResize.GetListOfAffectedChildLanes(deltaX, this._resizeMode, this._resizeLevel).GetEnumerator())
            {
              while (enumerator.MoveNext())
              {
                LaneViewModel current = enumerator.Current;
                ResizeAction action = current.Start == 0.0 ? ResizeAction.Shift : ResizeAction.InverseShift;
                laneResizeParamList.Add(new LaneResizeParam()
                {
                  Lane = current,
                  Action = action,
                  Mode = this._resizeMode
                });
              }
              // PushTopLeft checks the region extent for the maximum and the dragged lane's width
              // for the minimum.
              oldLengths = this._maxRegionWidth;
              resizeMode = this._resizeMode;
              minLength = this._laneToResize.Width;
              maxLength = this._handlesHeight ? this._laneRegion.DY : this._laneRegion.DX;
              checkForMin = deltaX * (this._handlesHeight ? _resizeMode.SignDHeight : _resizeMode.SignDWidth);
              break;
            }
          default:
            return HandlerResponse.Handled;
        }
        // Arguments are passed positionally, so the limit goes into the parameter named maxLength
        // and the current lengths go into the oldLength parameters.
        double num1 = this.HandleVirtualDelta(oldLengths, this._minLaneWidth, maxLength, minLength, checkForMin, resizeMode, this._handlesHeight);
        using (List<LaneResizeParam>.Enumerator enumerator = laneResizeParamList.GetEnumerator())
        {
          while (enumerator.MoveNext())
            enumerator.Current.Delta = num1;
        }
        try
        {
          if (num1 != 0.0)
          {
            // The region changes first, then the lanes, then the nodes and edges. Only the push
            // modes set a region.
            if (regionViewModel != null)
            {
              if (this._handlesHeight)
                this._diagram.RoutingStrategy.MoveResizeRegion(regionViewModel, 0.0, num1, resizeMode);
              else
                this._diagram.RoutingStrategy.MoveResizeRegion(regionViewModel, num1, 0.0, resizeMode);
            }
            this._diagram.RoutingStrategy.MoveResizeLanes(laneResizeParamList);
            if (this._nodesToMove.Any<GraphNodeViewModel>())
            {
              // The node delta goes on the axis that matches the lane's orientation. The other
              // axis stays zero.
              this._routingParam.DX = this._handlesHeight ? 0.0 : num1;
              this._routingParam.DY = this._handlesHeight ? num1 : 0.0;
              this._diagram.RoutingStrategy.RouteEdgesAndMoveNodes(this._routingParam);
            }
          }
        }
        catch (Exception)
        {
          // Any failure while applying changes aborts the whole drag through Cancel.
          this.Cancel();
        }
      }
      // The baseline moves even when truncation or clamping left nothing to apply, so the next
      // delta is not counted twice.
      this._lastStart = start;
      return HandlerResponse.Handled;
    }

    [SemanticEventHandler(new SemanticEvents[] {SemanticEvents.MouseLeftButtonUp})]
    public override HandlerResponse LeftButtonUp(
      BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
    {
      ResizeLaneStateMachine.LeftButtonUpEventParams eventParams = semanticEventParams as ResizeLaneStateMachine.LeftButtonUpEventParams;
      if (eventParams == null || !(eventParams.ViewModel is LaneViewModel) || eventParams.ViewModel != this._laneToResize)
        return HandlerResponse.Unhandled;
      // Save runs before Reset because it reads the lane, the nodes and the routing parameters
      // that Reset clears.
      this.Save();
      this.Reset();
      return HandlerResponse.Cancel;
    }

    public void Save()
    {
      // Nothing is saved unless a move actually made the drag active.
      if (this.IsActive && !this._isProcessing && this._laneToResize != null)
      {
        this._isProcessing = true;
        List<ViewModel> viewModelList1 = new List<ViewModel>()
        {
          _laneToResize.Region
        };
        // The region also appears in the first list. Distinct below removes the duplicate, along
        // with any repeated edge parts.
        List<ViewModel> viewModelList2 = new List<ViewModel>(_nodesToMove)
        {
          _laneToResize.Region
        };
        viewModelList1.AddRange(viewModelList2);
        if (this._routingParam != null)
        {
          viewModelList1.AddRange(_routingParam.EdgePartsToMove);
          viewModelList1.AddRange(_routingParam.EdgePartsToRoute);
        }
        List<ViewModel> viewModels = viewModelList1.Distinct<ViewModel>().ToList<ViewModel>();
        try
        {
          // A wait cursor is forced while the service updates and re-queries the view models. The
          // finally block always restores it, even if the update fails.
          RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, _laneToResize.GetType());
          RiaViewModel.ViewModelService.UpdateAndQueryViewModels(viewModels, viewModels, false, null);
        }
        catch (Exception)
        {
          this.Cancel();
        }
        finally
        {
          RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
        }
      }
      this._isProcessing = false;
    }

    public override void Cancel()
    {
      if (this.IsActive && this._diagram != null)
      {
        // A drag that changed things is abandoned by re-querying the whole diagram from the
        // service. Reset then clears the local state either way.
        RiaViewModel.ViewModelService.QueryViewModel(_diagram, 0, null);
      }
      this.Reset();
    }

    private void Reset()
    {
      this._laneResizeMode = ResizeLaneStateMachine.LaneResizeMode.None;
      this._nodesToMove = null;
      this._routingParam = null;
      this._laneToResize = null;
      this._diagram = null;
      // Limits are cleared to 0 here, not to their -1 starting value. The next press sets the
      // limits its mode needs.
      this._maxRegionWidth = this._maxLaneWidth = this._minLaneWidth = 0.0;
      this._virtualDeltaX = this._virtualDeltaY = 0.0;
      this.ResetTruncationResidues();
      this._isReady = false;
      this._isProcessing = false;
      this.IsActive = false;
    }

    /// <summary>
    /// Returns the pointer coordinate on the lane's axis plus the given offset. The push modes also
    /// add the region's origin. Example: a horizontal lane in PushTopLeft mode, position X = 40,
    /// region X = 100, offset 10 gives 150.
    /// </summary>
    private double GetCurrentStartValue(Position position, double offset)
    {
      double num1;
      double num2 = 0.0;
      if (this._laneToResize.Orientation.Equals(OrientationKind.Horizontal))
      {
        num1 = position.X;
        if (this._laneResizeMode != ResizeLaneStateMachine.LaneResizeMode.ShiftSplitter)
          num2 = this._laneToResize.Region.X;
      }
      else
      {
        num1 = position.Y;
        if (this._laneResizeMode != ResizeLaneStateMachine.LaneResizeMode.ShiftSplitter)
          num2 = this._laneToResize.Region.Y;
      }
      return num1 + num2 + offset;
    }

    /// <summary>
    /// Clamps a length change against the limits and keeps the excess as a residue for the next
    /// call. The return value is the usable delta times the edge sign. Example with sign s: width
    /// 100, residue 0, delta 30, maximum 120 gives 130 &gt; 120, so the residue becomes 10 and s·20
    /// is returned. If the next delta is -5 with width 120, the total is 125 &gt; 120, the residue
    /// becomes 5 and 0 is returned.
    /// </summary>
    private double HandleVirtualDelta(
      double maxLength,
      double minLength,
      double oldLengthForMax,
      double oldLengthForMin,
      double nodeLengthDelta,
      ResizeMode resizeMode,
      bool handleHeight)
    {
      int num = handleHeight ? resizeMode.SignDHeight : resizeMode.SignDWidth;
      double virtualDeltaY = handleHeight ? this._virtualDeltaY : this._virtualDeltaX;
      double num1 = oldLengthForMax + virtualDeltaY + nodeLengthDelta;
      double num2 = oldLengthForMin + virtualDeltaY + nodeLengthDelta;
      double num3 = virtualDeltaY;
      // A limit of -1 or less disables that check. The maximum is tested before the minimum.
      bool flag1 = maxLength > -1.0;
      bool flag2 = minLength > -1.0;
      double newDelta;
      if (flag1 && num1 > maxLength)
        newDelta = num1 - maxLength;
      else if (flag2 && num2 < minLength)
        newDelta = num2 - minLength;
      else
        newDelta = 0.0;
      // Earlier residue plus the new delta, minus the new residue, is what may be applied now.
      // This is signed back into the edge's direction.
      double num4 = (nodeLengthDelta + num3 - newDelta) * num;
      if (handleHeight)
      {
        this._virtualDeltaY = newDelta;
        return num4;
      }
      this._virtualDeltaX = newDelta;
      return num4;
    }

    public class LeftButtonDownEventParams : BaseSemanticStateMachine.BaseSemanticEventParams
    {
      public Position Position { get; set; }

      public SemanticModifierKeys SemanticModifierKeys { get; set; }
    }

    public class MouseMoveEventParams : BaseSemanticStateMachine.BaseSemanticEventParams
    {
      public Position Position { get; set; }

      public bool IsLeftButtonDown { get; set; }
    }

    public class LeftButtonUpEventParams : BaseSemanticStateMachine.BaseSemanticEventParams
    {
    }

    /// <summary>
    /// How the pointer drag is spread over lanes. None is the idle state set by Reset.
    /// </summary>
    private enum LaneResizeMode
    {
      None,
      ShiftSplitter,
      PushTopLeft,
      PushBottomRight,
    }
  }
}
