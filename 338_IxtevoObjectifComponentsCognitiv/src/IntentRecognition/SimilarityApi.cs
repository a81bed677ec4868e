/*
 * Entry point for the NLP semantic similarity resource: one connection is made from the server
 * URL, and each read of Similarity creates a new resource on it. A class with the same name lives
 * in the Similarity namespace.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition.IntentRecognitionResources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition
{
    public class SimilarityApi
    {
        private readonly CognitiveServicesConnection _connection;

        public SimilarityApi(string serverUrl)
        {
            _connection = new CognitiveServicesConnection(serverUrl);
        }

        public CognitiveServicesSimilarityResource Similarity => new CognitiveServicesSimilarityResource(_connection);
    }
}
