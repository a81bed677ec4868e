using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// A project; IssueTypes is filled by the create meta data.
    /// </summary>
    public class JiraProject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("issuetypes")]
        public List<JiraIssueType> IssueTypes { get; set; }
    }
}
