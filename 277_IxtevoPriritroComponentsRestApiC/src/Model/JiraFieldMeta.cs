using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// Describes a field of an issue type: its id, type and allowed values.
    /// </summary>
    public class JiraFieldMeta
    {
        [JsonProperty("fieldId")]
        public string FieldIdentifier { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        [JsonProperty("schema")]
        public JiraJsonType Schema { get; set; }

        [JsonProperty("allowedValues")]
        public List<JiraAllowedValue> AllowedValues { get; set; }

        [JsonProperty("operations")]
        public List<string> Operations { get; set; }
    }
}
