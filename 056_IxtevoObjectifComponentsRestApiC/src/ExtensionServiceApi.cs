/*
 * Entry point for the extension service client: it holds one connection for the given server URL,
 * and each read of Extension creates a new resource bound to that connection.
 */
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface
{
    public class ExtensionServiceApi
    {
        private readonly ExtensionServiceConnection _connection;

        public ExtensionServiceApi(string serverUrl)
        {
            _connection = new ExtensionServiceConnection(serverUrl);
		}

		public ExtensionServiceExtensionResource Extension => new ExtensionServiceExtensionResource(_connection);
	}
}
