using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// The JSON type of a field; Custom names the type of a custom field.
    /// </summary>
    public class JiraJsonType
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("items")]
        public string Items { get; set; }

        [JsonProperty("system")]
        public string System { get; set; }

        [JsonProperty("custom")]
        public string Custom { get; set; }

        [JsonProperty("customId")]
        public long? CustomId { get; set; }
    }
}
