/*
 * One relation of a work item: its rel string, its url and an attributes value kept untyped.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemRelation
    {
        [Newtonsoft.Json.JsonProperty("attributes")]
        public object Attributes { get; set; }

        [Newtonsoft.Json.JsonProperty("rel")]
        public string Rel { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }
    }
}
