/*
 * Request body for intent prediction, carrying only the utterance as Query.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionRequestContent
    {
        public string Query { get; set; }
    }
}
