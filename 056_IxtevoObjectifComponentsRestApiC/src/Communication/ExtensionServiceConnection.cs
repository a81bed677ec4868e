/*
 * Holds the base server URL; queries append resource paths to it with no separator added.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
	internal class ExtensionServiceConnection
	{
		public string ServerUrl { get; private set; }

		internal ExtensionServiceConnection(string serverUrl)
		{
			ServerUrl = serverUrl;
		}
	}
}
