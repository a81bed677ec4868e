namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert
{
	/// <remarks>
	/// This class is deprecated and has been provided for backward
	/// compatibility only and should be not be used anymore. 
	/// This class will be removed in a future release.
	/// Please use <see cref="RejectWithException"/> class instead.
	/// </remarks>
	public class Reject : RejectWithException
	{
		// Use no members at all here!
	}
}
