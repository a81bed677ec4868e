/*
 * A recognized entity's text plus its slot type, which Newtonsoft reads and writes as the enum
 * member name, not a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionEntity
    {
        public string Entity { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionSlotType Type { get; set; }
    }
}
