/*
 * Training request body; its one property is named "utterance_parts" in JSON through the
 * JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionTrainRequestContent
    {
        [JsonProperty("utterance_parts")]
        public IntentRecognitionUtterancePartsContainer Utterance_Parts { get; set; }
    }
}
