/*
 * Holds one JSON Patch operation, serialized by Newtonsoft.Json under the names from, op, path and
 * value. The create and update work item requests build arrays of these.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
    // https://learn.microsoft.com/en-us/rest/api/azure/devops/wit/work-items/update?view=azure-devops-rest-6.0#add-new-field-from-the-boards-section-and-add-a-comment-if-the-original-value-is-not-null
    public class PatchRequestContent
    {
        [JsonProperty("from")]
        public string From { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number.
        /// </summary>
        [JsonProperty("op")]
        [JsonConverter(typeof(StringEnumConverter))]
        public PatchOperation Operation { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }
    }
}
