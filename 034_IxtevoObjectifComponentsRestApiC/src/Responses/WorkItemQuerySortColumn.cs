/*
 * Names one sort field of a query result and whether it is sorted in descending order.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemQuerySortColumn
    {
        [JsonProperty("descending")]
        public bool Descending { get; set; }

        [JsonProperty("field")]
        public WorkItemFieldReference Field { get; set; }
    }
}
