/*
 * Holds the id and url that identify a behavior, used as the Behavior of a WorkItemTypeBehavior.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemBehaviorReference
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
