/*
 * Names one work item field by display name and reference name. Query results use it for columns
 * and sort fields, and field definitions use it for dependent fields.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemFieldReference
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("referenceName")]
        public string ReferenceName { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
