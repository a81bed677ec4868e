/*
 * Intent recognition calls against the NLP service path. Both are sent as POST with a content
 * object built through the base class's CreateQuery, and neither sets a timeout.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Resources;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.IntentRecognition.IntentRecognitionResources
{
    public class CognitiveServicesIntentRecognitionResource : CognitiveServicesResourceBase
    {
        internal CognitiveServicesIntentRecognitionResource(CognitiveServicesConnection connection)
            : base(connection)
        {
        }

        public override string Path => "/ixtevo_nlp/api/v1.0/intentrecognition";

        public IntentRecognitionPredictionResponse PredictUtterance(string utterance)
        {
            IntentRecognitionRequestContent content = new IntentRecognitionRequestContent { Query = utterance };
            // The utterance is wrapped in a request body as Query and posted to "/query". With no
            // timeout given, the query's TimeoutMillis stays null.
            return CreateQuery(content: content, subPath: "/query", requestMethod: CognitiveServicesRequestMethod.POST).Execute<IntentRecognitionPredictionResponse>();
        }

        public void Train(IntentRecognitionTrainRequestContent content)
        {
            // A typed result is requested but dropped, so callers get nothing back from training.
            CreateQuery(content: content, subPath: "/generate_train", requestMethod: CognitiveServicesRequestMethod.POST).Execute<IntentRecognitionTrainResponse>();
        }
    }
}
