using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// An issue type; Fields holds the field descriptions of its create screen, by field id.
    /// </summary>
    public class JiraIssueType
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("subtask")]
        public bool Subtask { get; set; }

        [JsonProperty("fields")]
        public IDictionary<string, JiraFieldMeta> Fields { get; set; }
    }
}
