/*
 * Ties a work item type to one behavior. IsDefault marks whether that behavior is the type's
 * default, and Url gives the entry's own location.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemTypeBehavior
    {
        [JsonProperty("behavior")]
        public WorkItemBehaviorReference Behavior { get; set; }

        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
