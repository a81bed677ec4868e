/*
 * A single name/value pair; Value is typed object, so the JSON value decides its runtime type.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class ProjectProperty
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public object Value { get; set; }
    }
}
