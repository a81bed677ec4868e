/*
 * Generic envelope for list replies, mapping "count" to Count and the "value" array of T to
 * Values.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class JsonResultArray<T>
    {
        [Newtonsoft.Json.JsonProperty("count")]
        public int Count { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public T[] Values { get; set; }
    }
}
