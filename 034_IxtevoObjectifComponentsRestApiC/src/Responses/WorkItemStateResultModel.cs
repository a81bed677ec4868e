/*
 * Maps one work item state definition, including its display color, order and state category.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemStateResultModel
    {
        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("customizationType")]
        public CustomizationType Customization { get; set; }

        /// <summary>
        /// Hidden and Order are value types, so they read as false and 0 when the JSON omits them.
        /// </summary>
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("order")]
        public int Order { get; set; }

        [JsonProperty("stateCategory")]
        public string StateCategory { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
