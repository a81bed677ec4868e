/*
 * Pans and zooms a diagram's viewport in response to pointer input. A left press records the
 * diagram and pointer position and arms the machine. Later moves with the button held and no Alt,
 * Ctrl or Shift key shift the viewport by the pointer offset, and the release disarms it. Wheel
 * events zoom on their own and need no earlier press. Each handler casts its parameters directly,
 * so parameters of another type throw InvalidCastException.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public class DiagramNavigationStateMachine : BaseDiagramBackgroundStateMachine
  {
    private bool _isReady;
    private DiagramViewModel _diagram;
    private SemanticPoint _lastPosition;

    /// <summary>
    /// Panning and zooming change only the view, so the machine stays enabled on revision views.
    /// </summary>
    public override bool IsEnabledOnRevisionViews => true;

    [SemanticEventHandler(SemanticEvents.MouseWheel)]
    public override HandlerResponse Wheel(BaseSemanticEventParams semanticEventParams)
    {
	    if (!(((MouseWheelEventParams)semanticEventParams).ViewModel is DiagramViewModel))
		    return HandlerResponse.Unhandled;
	    var diagram = ((MouseWheelEventParams)semanticEventParams).ViewModel as DiagramViewModel;

      if (((MouseWheelEventParams) semanticEventParams).Delta == 0)
        return HandlerResponse.Unhandled;

      // Only the sign of Delta matters, so a delta of 360 zooms by the same step as 120; each
      // notch scales by 1.04 or by its inverse.
      var zoomFactor = Math.Sign(((MouseWheelEventParams) semanticEventParams).Delta) > 0
        ? 1.04
        : 1 / 1.04;

      var position = ((MouseWheelEventParams) semanticEventParams).SemanticPoint;

      // This guard skips the change when the current zoom is zero or negative, but the event is
      // still reported as handled.
      if (diagram.Zoom * zoomFactor > 0)
      {
        diagram.Zoom *= zoomFactor;
        // Example: Delta 120 gives a factor of 1.04, so a zoom of 1.0 becomes 1.04 and, with the
        // pointer at X 500, ViewportX grows by 20.
        diagram.ViewportX += position.X*(zoomFactor - 1);
        diagram.ViewportY += position.Y*(zoomFactor - 1);
      }
      return HandlerResponse.Handled;
    }

    [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
    public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
	  {
		  if (!(((LeftButtonDownEventParams)semanticEventParams).ViewModel is DiagramViewModel))
		  {
			  Cancel();
			  return HandlerResponse.Unhandled;
		  }

		  var diagram = ((LeftButtonDownEventParams) semanticEventParams).ViewModel as DiagramViewModel;
	    // Later moves are accepted only on this same diagram instance and only while _isReady is
	    // true.
	    _diagram = diagram;
	    _isReady = true;
	    _lastPosition = ((LeftButtonDownEventParams) semanticEventParams).SemanticPoint;
      return HandlerResponse.HandledAndProcessEvents;
    }

    [SemanticEventHandler(SemanticEvents.MouseMove)]
    public override HandlerResponse Move(BaseSemanticEventParams semanticEventParams)
    {
	    if (!(((MouseMoveEventParams)semanticEventParams).ViewModel is DiagramViewModel))
		    return HandlerResponse.Unhandled;
	    var diagram = ((MouseMoveEventParams) semanticEventParams).ViewModel as DiagramViewModel;
	    // A move on another diagram, before any press, or after the button is released ends the
	    // gesture through Cancel.
	    if (!_isReady || diagram != _diagram || !((MouseMoveEventParams) semanticEventParams).IsLeftButtonDown)
	    {
		    Cancel();
		    return HandlerResponse.Unhandled;
      }

      var movePosition = ((MouseMoveEventParams) semanticEventParams).SemanticPoint;

	    // IsActive is set only once the pointer has actually moved away from the stored position.
	    if (_lastPosition != movePosition)
	    {
		    IsActive = true;
		    // A drag with any Alt, Ctrl or Shift flag is not panned and is left to other handlers;
		    // the selection machine draws its rectangle for Ctrl or Shift.
		    if (((MouseMoveEventParams) semanticEventParams).IsLeftButtonDown
		        && !((MouseMoveEventParams) semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.AltLeft)
		        && !((MouseMoveEventParams)semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.AltRight)
		        && !((MouseMoveEventParams)semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsCtrl)
		        && !((MouseMoveEventParams)semanticEventParams).SemanticModifierKeys.HasFlag(SemanticModifierKeys.IsShift))
		    {
			    // The viewport moves against the pointer by its offset from _lastPosition, so the
			    // content appears to follow the cursor.
			    _diagram.ViewportX -= movePosition.X - _lastPosition.X;
			    _diagram.ViewportY -= movePosition.Y - _lastPosition.Y;
			    return HandlerResponse.Handled;
		    }
		    _lastPosition = movePosition;
      }
      return HandlerResponse.Unhandled;
    }

    [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
    public override HandlerResponse LeftButtonUp(BaseSemanticEventParams semanticEventParams)
    {
	    if (IsActive)
	    {
		    IsActive = false;
      }
      // The machine is disarmed on every release, whether or not a pan took place.
      _isReady = false;

      return HandlerResponse.HandledReleaseCapture;
    }
  }


}
