/*
 * Entry point for the AI similarity service: one connection comes from the server URL, and every
 * read of Similarity returns a new resource over it. Another SimilarityApi exists in the
 * IntentRecognition namespace.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity.SimilarityResources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Similarity
{
    public class SimilarityApi
    {
        private readonly CognitiveServicesConnection _connection;

        public SimilarityApi(string serverUrl)
        {
            _connection = new CognitiveServicesConnection(serverUrl);
        }

        public CognitiveServicesSimilarityResource Similarity
        {
            get { return new CognitiveServicesSimilarityResource(_connection); }
        }
    }
}
