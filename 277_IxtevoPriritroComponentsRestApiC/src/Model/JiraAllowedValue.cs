using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// A value a field allows; a cascading option has Children.
    /// </summary>
    public class JiraAllowedValue
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("children")]
        public List<JiraAllowedValue> Children { get; set; }
    }
}
