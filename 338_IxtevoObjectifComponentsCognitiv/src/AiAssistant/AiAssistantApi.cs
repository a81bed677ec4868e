/*
 * Entry point for the AI assistant service. The constructor builds one connection from the server
 * URL, and each read of AiAssistant wraps that same connection in a new resource object.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.AiAssistant.AiAssistantResources;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.AiAssistant
{
    public class AiAssistantApi
    {
        private readonly CognitiveServicesConnection _connection;

        public AiAssistantApi(string serverUrl)
        {
            _connection = new CognitiveServicesConnection(serverUrl);
        }

        public CognitiveServicesAiAssistantResource AiAssistant
        {
            get { return new CognitiveServicesAiAssistantResource(_connection); }
        }
    }
}
