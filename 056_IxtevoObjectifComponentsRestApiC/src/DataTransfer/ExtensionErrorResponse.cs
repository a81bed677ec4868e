/*
 * Shape of a JSON error body, where each level may wrap a deeper error.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	internal class ExtensionErrorResponse
	{
		public string Message { get; set; }

		public string LocalizationKey { get; set; }

		public ExtensionErrorResponse NestedError { get; set; }
	}
}
