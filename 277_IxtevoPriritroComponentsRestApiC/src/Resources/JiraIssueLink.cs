using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// A link of an issue to another.
    /// </summary>
    public class JiraIssueLink
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public JiraIssueLinkType Type { get; set; }

        [JsonProperty("inwardIssue")]
        public JiraIssueRef InwardIssue { get; set; }

        [JsonProperty("outwardIssue")]
        public JiraIssueRef OutwardIssue { get; set; }
    }
}
