/*
 * Settings that configure a language-model service; JsonProperty gives each property a different
 * JSON name, so LlmServiceAuthFileContent is sent as "vertex_ai_key" and LlmServiceApiKey as
 * "key".
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class ConfigureLlmServiceRequestContent
    {
        [JsonProperty("apiService")]
        public string LlmService { get; set; }
        [JsonProperty("projectID")]
        public string LlmServiceProject { get; set; }
        [JsonProperty("location")]
        public string LlmServiceRegion { get; set; }
        [JsonProperty("vertex_ai_key")]
        public string LlmServiceAuthFileContent { get; set; }
        [JsonProperty("model")]
        public string LlmServiceModelName { get; set; }
        [JsonProperty("key")]
        public string LlmServiceApiKey { get; set; }
    }
}
