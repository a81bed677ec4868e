using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// A field known to the server.
    /// </summary>
    public class JiraField
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("custom")]
        public bool Custom { get; set; }

        [JsonProperty("schema")]
        public JiraJsonType Schema { get; set; }
    }
}
