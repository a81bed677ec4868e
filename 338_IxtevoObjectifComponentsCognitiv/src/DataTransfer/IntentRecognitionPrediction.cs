/*
 * Intent recognition result: the top intent, element type and context type, each converted to and
 * from JSON as enum names by StringEnumConverter, plus the recognized entities.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionPrediction
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionIntentType TopIntent { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionElementType TopElementType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionContextType TopContextType { get; set; }

        public IEnumerable<IntentRecognitionEntity> Entities  { get; set; }
    }
}
