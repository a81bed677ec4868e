using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// An issue as the server returns it; Fields holds the values by field id, RenderedFields their HTML renderings.
    /// </summary>
    public class JiraIssue
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("self")]
        public string Self { get; set; }

        [JsonProperty("fields")]
        public JiraIssueFields Fields { get; set; }

        [JsonProperty("renderedFields")]
        public IDictionary<string, object> RenderedFields { get; set; }
    }
}
