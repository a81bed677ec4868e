/*
 * Holds the sent query and its prediction. ToString reads Prediction without a null check, so
 * Prediction must be set; it yields the fixed _MESSAGE_ prefix, then the query and the three top
 * enum names, all pipe-separated.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionPredictionResponse
    {
        public string Query { get; set; }
        public IntentRecognitionPrediction Prediction { get; set; }

        public override string ToString()
        {
            return string.Format("_MESSAGE_|IntentRecognitionService_PredictionResponse|{0}|{1}|{2}|{3}", Query, Prediction.TopIntent, Prediction.TopElementType, Prediction.TopContextType);
        }
    }
}
