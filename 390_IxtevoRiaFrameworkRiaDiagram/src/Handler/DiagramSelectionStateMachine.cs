/*
 * Builds and changes a diagram's selection from pointer input, including the rubber-band
 * rectangle. A left press records the diagram, the pointer position and the zoom, and a plain
 * press clears the current selection. Moves with Ctrl or Shift held resize SelectRectangle in
 * diagram coordinates. On release after real movement, nodes, regions and edges inside the
 * rectangle are added to SelectedElements, and shared edge parts are searched recursively for fork
 * points. These steps share _diagram, _lastPosition and _lastZoomFactor, so a move or release
 * relies on an earlier press.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public class DiagramSelectionStateMachine : BaseDiagramBackgroundStateMachine
  {
    private bool _isReady;
    private DiagramViewModel _diagram;
    private SemanticPoint _lastPosition;
    /// <summary>
    /// Zoom at the time of the press, used to turn the press point into diagram coordinates even if
    /// the zoom changes during the drag.
    /// </summary>
    private double _lastZoomFactor;

    public override bool IsEnabledOnRevisionViews => false;
    public override bool ViewRequiresWriteAccessKind => true;

    [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
    public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
    {
      if (!(((LeftButtonDownEventParams)semanticEventParams).ViewModel is DiagramViewModel))
      {
        Cancel();
        return HandlerResponse.Unhandled;
      }

      var diagram = ((LeftButtonDownEventParams)semanticEventParams).ViewModel as DiagramViewModel;

      // When the base check rejects the diagram, the handler returns without Cancel, so any
      // earlier state is kept.
      if (!CanInvokeForContextViewModel(diagram))
		    return HandlerResponse.Unhandled;

		  _diagram = diagram;
      _isReady = true;
      _lastPosition = ((LeftButtonDownEventParams) semanticEventParams).SemanticPoint;
      _lastZoomFactor = diagram.Zoom;

      // If any selected graph node is a sub-node, the selection is rebuilt without those sub-nodes
      // through MakeNewSelection.
      if (_diagram.SelectedElements.OfType<GraphNodeViewModel>().Count(node => node.IsSubNode()) > 0)
      {
        var deselectedViewModels = new List<ValidatingViewModel>();
        // The copy keeps the diagram's own collection unchanged while the list is trimmed.
        deselectedViewModels.AddRange(_diagram.SelectedElements.Cast<ValidatingViewModel>());
        // ToList takes a snapshot, because removing items from the list while a lazy query over it
        // is being enumerated would throw InvalidOperationException.
        foreach (var node in deselectedViewModels.OfType<GraphNodeViewModel>().Where(node => node.IsSubNode()).ToList())
        {
          deselectedViewModels.Remove(node);
        }
        _diagram.MakeNewSelection(deselectedViewModels);
      }

      // This compares the modifier value with each single key for equality rather than testing
      // flags, so a press with Ctrl and Shift together matches none of them and still clears the
      // selection.
      if (((LeftButtonDownEventParams)semanticEventParams).SemanticModifierKeys != SemanticModifierKeys.AltRight 
		    && ((LeftButtonDownEventParams)semanticEventParams).SemanticModifierKeys != SemanticModifierKeys.AltLeft
		    && ((LeftButtonDownEventParams)semanticEventParams).SemanticModifierKeys != SemanticModifierKeys.IsCtrl
		    && ((LeftButtonDownEventParams)semanticEventParams).SemanticModifierKeys != SemanticModifierKeys.IsShift
		    )
	  {
		  // Each element is unmarked before the list is cleared so that no view model keeps
		  // IsSelected set after it leaves the selection.
		  _diagram.SelectedElements.ForEach(gn => gn.IsSelected = false);
		  _diagram.SelectedElements.Clear();
		  _diagram.SelectRectangle = new Rectangle();
      }
      return HandlerResponse.HandledAndProcessEvents;
    }

    [SemanticEventHandler(SemanticEvents.MouseRightButtonDown)]
    public override HandlerResponse RightButtonDown(BaseSemanticEventParams semanticEventParams)
    {
      // Before any left press _diagram is null and nothing changes; right-clicking an element that
      // is already selected keeps the selection.
      if ((_diagram != null) && !_diagram.SelectedElements.Contains(((RightButtonDownEventParams) semanticEventParams).ViewModel))
	  {
		  _diagram.SelectedElements.ForEach(gn => gn.IsSelected = false);
		  _diagram.SelectedElements.Clear();
	  }
      return HandlerResponse.HandledReleaseCaptureAndProcessEvents;
    }

    [SemanticEventHandler(SemanticEvents.MouseMove)]
    public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
    {
	    if (!(((MouseMoveEventParams)semanticEventParams).ViewModel is DiagramViewModel))
		    return HandlerResponse.Unhandled;
	    var diagram = ((MouseMoveEventParams) semanticEventParams).ViewModel as DiagramViewModel;
	    if (!_isReady || diagram != _diagram || !((MouseMoveEventParams) semanticEventParams).IsLeftButtonDown)
	    {
		    Cancel();
		    return HandlerResponse.Unhandled;
      }

      var movePosition = ((MouseMoveEventParams) semanticEventParams).SemanticPoint;

	    if (_lastPosition != movePosition)
	    {
		    IsActive = true;
		    // Without Ctrl or Shift, movement still sets IsActive, so the release scans the
		    // diagram against the existing SelectRectangle.
		    if (((MouseMoveEventParams) semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsCtrl)
		        || ((MouseMoveEventParams) semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsShift))
		    {
			    // Each point is divided by its own zoom. Example: a press at (100,50) with zoom 2
			    // gives an anchor of (50,25), and a move to (60,90) gives (30,45). The width is
			    // then -20, so X becomes 30 and Width becomes 20, while Y stays 25 with Height 20.
			    var rectWidth = movePosition.X*(1/_diagram.Zoom) - _lastPosition.X*(1/_lastZoomFactor);
			    var rectHeight = movePosition.Y*(1/_diagram.Zoom) - _lastPosition.Y*(1/_lastZoomFactor);
			    if (rectWidth < 0)
			    {
				    _diagram.SelectRectangle.X = movePosition.X*(1/_diagram.Zoom);
			    }
			    else
			    {
				    _diagram.SelectRectangle.X = _lastPosition.X*(1/_lastZoomFactor);
			    }
			    if (rectHeight < 0)
			    {
				    _diagram.SelectRectangle.Y = movePosition.Y*(1/_diagram.Zoom);
			    }
			    else
			    {
				    _diagram.SelectRectangle.Y = _lastPosition.Y*(1/_lastZoomFactor);
			    }
			    _diagram.SelectRectangle.Width = Math.Abs(rectWidth);
			    _diagram.SelectRectangle.Height = Math.Abs(rectHeight);
			    _diagram.SelectRectangle.IsVisible = true;
			    return HandlerResponse.Handled;
		    }
      }
      return HandlerResponse.Unhandled;
    }

    [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
    public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
    {
	    // The rectangle is applied only if the pointer moved after the press; a plain click leaves
	    // the selection as the press left it.
	    if (IsActive)
	    {
		    IsActive = false;
		    // With Ctrl or Shift held at release, the list is emptied before the scan, so the
		    // result comes from the rectangle alone.
		    if (((LeftButtonUpEventParams) semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsCtrl)
		        || ((LeftButtonUpEventParams) semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsShift))
		    {
			    _diagram.SelectedElements.Clear();
      }

      foreach (ViewModel node in _diagram.Elements)
      {
        // A node counts only when its whole box of X, Y, Width and VisibleHeight lies inside the
        // rectangle. Elements that are already selected keep IsSelected, and all other elements
        // are unmarked.
        if (node is GraphNodeViewModel)
        {
          var n = node as GraphNodeViewModel;
          var rect = new Rectangle(n.X, n.Y, n.Width, n.VisibleHeight);
          if (_diagram.SelectRectangle.Contains(rect, true) && !_diagram.SelectedElements.Contains(node))
          {
            _diagram.SelectedElements.Add(node as GraphNodeViewModel);
            node.IsSelected = true;
          }
          else if (!_diagram.SelectedElements.Contains(node))
          {
            node.IsSelected = false;
          }
        }
        else if (node is GraphEdgeViewModel)
        {
          var e = node as GraphEdgeViewModel;
          // An edge needs at least one waypoint here, or the index throws
          // IndexOutOfRangeException. It is selected only when both its first and its last
          // waypoint lie inside the rectangle.
          var start = e.WaypointsAsArray[0];
          var end = e.WaypointsAsArray[e.WaypointsAsArray.Length - 1];

          if (e.TopmostSharedPart == null)
          {
            if (_diagram.SelectRectangle.Contains(start, true) && _diagram.SelectRectangle.Contains(end, true) 
              && !_diagram.SelectedElements.Contains(node))
            {
              _diagram.SelectedElements.Add(e);
              node.IsSelected = true;
            }
            else if (!_diagram.SelectedElements.Contains(node))
            {
              node.IsSelected = false;
            }
          }
          else
          {
            // An edge with a shared part is not selected itself; only fork points of its
            // shared-part tree can enter the selection.
            CheckPseudoNodes(e.TopmostSharedPart);
          }
        }
        else if (node is RegionViewModel)
        {
          var region = node as RegionViewModel;
          var rect = new Rectangle(region.X, region.Y, region.DX, region.DY);
			    if (_diagram.SelectRectangle.Contains(rect, true) && !_diagram.SelectedElements.Contains(node))
			    {
				    _diagram.SelectedElements.Add(node as RegionViewModel);
				    node.IsSelected = true;
			    }
			    else if (!_diagram.SelectedElements.Contains(node))
			    {
				    node.IsSelected = false;
			    }
		    }
      }
      // The rectangle is replaced after the scan, which hides it before the next drag.
      _diagram.SelectRectangle = new Rectangle();
    }
	    _isReady = false;
      return HandlerResponse.HandledReleaseCapture;
    }

    private void CheckPseudoNodes(MultiEdgeSharedPartViewModel sharedPart)
    {
      if (_diagram.SelectRectangle.Contains(sharedPart.ForkWaypoint, true))
      {
        // A pseudo node is added only when the selection holds none for this shared part yet,
        // so a repeated rectangle does not add the fork point twice.
        if (!_diagram.SelectedElements.OfType<MultiEdgePseudoNode>().Any(pn => pn.ParentSharedPart == sharedPart))
        {
          var pseudoNode = new MultiEdgePseudoNode(sharedPart);
          _diagram.SelectedElements.Add(pseudoNode);
          pseudoNode.IsSelected = true;
        }
      }
      // Following parts are visited even when this fork lies outside the rectangle, so forks
      // deeper in the tree can still be selected.
      foreach (var part in sharedPart.FollowingSharedParts)
      {
        CheckPseudoNodes(part);
      }
    }
  }
}
