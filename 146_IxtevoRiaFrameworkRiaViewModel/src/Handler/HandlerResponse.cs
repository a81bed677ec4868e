namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
	/// <summary>
	/// Capture and ProcessEvents variants combine; Unhandled is zero so the default means not
	/// handled.
	/// </summary>
	public enum HandlerResponse : int
	{
        Unhandled = 0,
        Handled,
        HandledAndProcessEvents,
        HandledSetCapture,
        HandledSetCaptureAndProcessEvents,
        HandledReleaseCapture,
        HandledReleaseCaptureAndProcessEvents,
        Cancel,
        /// <summary>
        /// Not handled while the machine still sees a context it may add to; the other machines run
        /// as after Unhandled.
        /// </summary>
        UnhandledSafe,
	}
}
