using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// An issue type of a project with the statuses its workflow allows.
    /// </summary>
    public class JiraIssueTypeWithStatus
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("statuses")]
        public List<JiraStatus> Statuses { get; set; }
    }
}
