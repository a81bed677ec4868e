/*
 * Entry point for intent recognition. The constructor builds one connection from the server URL,
 * and every read of IntentRecognition returns a new resource object that shares that connection.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition.IntentRecognitionResources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition
{
    public class IntentRecognitionApi
    {
        private readonly CognitiveServicesConnection _connection;

        public IntentRecognitionApi(string serverUrl)
        {
            _connection = new CognitiveServicesConnection(serverUrl);
        }

        public CognitiveServicesIntentRecognitionResource IntentRecognition => new CognitiveServicesIntentRecognitionResource(_connection);
    }
}
