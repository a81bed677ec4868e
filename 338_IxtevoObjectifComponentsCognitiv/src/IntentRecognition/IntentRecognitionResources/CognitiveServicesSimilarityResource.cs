/*
 * Semantic similarity call on the NLP service path. It is separate from the same-named class in
 * the Similarity namespace, which uses a different path and adds a collection suffix.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition.IntentRecognitionResources
{
    public class CognitiveServicesSimilarityResource : CognitiveServicesResourceBase
    {
        internal CognitiveServicesSimilarityResource(CognitiveServicesConnection connection)
            : base(connection)
        {
        }

        public override string Path => "/ixtevo_nlp/api/v1.0/semantic";

        public SimilarityPredictionResponse Predict(string query, IEnumerable<string> corpus)
        {
            SimilarityPredictionRequestContent content = new SimilarityPredictionRequestContent { Query = query, Corpus = corpus };
            // Query and corpus go together in one POST body to "/query" with no timeout, and the
            // reply is returned as a SimilarityPredictionResponse.
            return CreateQuery(content: content, subPath: "/query", requestMethod: CognitiveServicesRequestMethod.POST).Execute<SimilarityPredictionResponse>();
        }
    }
}
