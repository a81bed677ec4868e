/*
 * Describes one link between two work items in a query result, with the link type in Rel and both
 * ends as WorkItemReference values.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemLink
    {
        [JsonProperty("rel")]
        public string Rel { get; set; }

        [JsonProperty("source")]
        public WorkItemReference Source { get; set; }

        [JsonProperty("target")]
        public WorkItemReference Target { get; set; }
    }
}
