/*
 * Maps the result of a work item query: the column fields and sort order used, the matched items
 * as plain references in WorkItems, and links between items in WorkItemRelations.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemQueryResult
    {
        [JsonProperty("asOf")]
        public string AsOf { get; set; }

        [JsonProperty("columns")]
        public WorkItemFieldReference[] Columns { get; set; }

        /// <summary>
        /// Both enum values are read as member names through StringEnumConverter, so an unknown
        /// name makes deserialization fail.
        /// </summary>
        [JsonProperty("queryResultType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public QueryResultType QueryResultType { get; set; }

        [JsonProperty("queryType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public QueryType QueryType { get; set; }

        [JsonProperty("sortColumns")]
        public WorkItemQuerySortColumn[] SortColumns { get; set; }

        [JsonProperty("workItemRelations")]
        public WorkItemLink[] WorkItemRelations { get; set; }

        [JsonProperty("workItems")]
        public WorkItemReference[] WorkItems { get; set; }
    }
}
