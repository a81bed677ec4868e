/*
 * Scrolls by dragging. A left press over a scroll viewer records the position, time and viewer,
 * and asks for capture. Each preview move scrolls by the vertical change since the previous
 * applied move. On release after any movement, the total vertical distance and the elapsed time go
 * to ScrollService to start an animation, and capture is released.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class ScrollStateMachine : BaseSemanticStateMachine
    {
        /// <summary>
        /// Where the whole gesture started, used for the total on release, while _startY moves
        /// forward with each applied scroll step.
        /// </summary>
        private double _originalStartY;
        private double _startY;
        private int    _startTimeStamp;
        private object _scrollViewerObject;
        private bool _isReady;

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            var mouseParams = semanticEventParams as PreviewLeftButtonDownEventParams;
            // Not over a scroll viewer: nothing is armed, so later moves do not scroll.
            if (mouseParams.ScrollViewerObject == null) return HandlerResponse.Unhandled;

            _isReady = true;
            _startY = mouseParams.Position.Y;
            _originalStartY = _startY;
            _startTimeStamp = mouseParams.TimeStamp;
            _scrollViewerObject = mouseParams.ScrollViewerObject;

            return HandlerResponse.HandledSetCaptureAndProcessEvents;
        }

        [SemanticEventHandler(SemanticEvents.PreviewMouseMove)]
        public override HandlerResponse PreviewMove(BaseSemanticEventParams semanticEventParams)
        {
            var mouseParams = semanticEventParams as PreviewMouseMoveEventParams;
            // Step-by-step change. Example: press at Y=100, then moves to 110 and 125 scroll by 10
            // and then 15; release at 125 gives deltaY 25. Moves that come while not armed are
            // ignored but still reported Handled.
            var y = mouseParams.Position.Y - _startY;
            if (_isReady && y != 0)
            {
                IsActive = true;
                _startY = mouseParams.Position.Y;
                ViewModelService.ScrollService.SetVerticalScrollOffset(_scrollViewerObject, y);
            }
            return HandlerResponse.Handled;
		}

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonUp)]
        public override HandlerResponse PreviewLeftButtonUp(BaseSemanticEventParams semanticEventParams)
        {
            var mouseParams = semanticEventParams as PreviewLeftButtonUpEventParams;
            if (IsActive)
            {
                var deltaY = mouseParams.Position.Y - _originalStartY;
                // Plain int subtraction of the caller's timestamps; their units come from the
                // caller.
                var deltaTime = mouseParams.TimeStamp - _startTimeStamp;
                ViewModelService.ScrollService.BeginScrollAnimation(_scrollViewerObject, deltaY, deltaTime);

                IsActive = false;
            }

            // Cleared even when there was no movement, so a click without a drag releases capture
            // with no animation.
            _isReady = false;
            return HandlerResponse.HandledReleaseCapture;
        }

        public class PreviewLeftButtonDownEventParams : BaseSemanticEventParams
        {
            public SemanticPoint Position { get; set; }

            public int TimeStamp { get; set; }

            public object ScrollViewerObject { get; set; }
        }

        public class PreviewMouseMoveEventParams : BaseSemanticEventParams
        {
            public SemanticPoint Position { get; set; }
        }

        public class PreviewLeftButtonUpEventParams : BaseSemanticEventParams
        {
            public SemanticPoint Position { get; set; }

            public int TimeStamp { get; set; }
        }
    }
}
