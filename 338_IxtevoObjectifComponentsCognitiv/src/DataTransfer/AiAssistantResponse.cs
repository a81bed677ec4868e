/*
 * Holds the assistant, thread and response identifiers plus the answer, each mapped to a camelCase
 * JSON name.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class AiAssistantResponse
    {
        [JsonProperty("assistantId")]
        public string AssistantId { get; set; }
        [JsonProperty("threadId")]
        public string ThreadId { get; set; }
        [JsonProperty("responseId")]
        public string ResponseId { get; set; }
        /// <summary>
        /// Typed as Object so Json.NET can hold any JSON shape here.
        /// </summary>
        [JsonProperty("responseAsJSON")]
        public Object ResponseAsJSON { get; set; }
    }
}
