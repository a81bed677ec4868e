using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// Links two issues by a link type.
    /// </summary>
    public class JiraLinkIssueRequest
    {
        [JsonProperty("type")]
        public Resources.JiraIssueLinkType Type { get; set; }

        [JsonProperty("inwardIssue")]
        public Resources.JiraIssueRef InwardIssue { get; set; }

        [JsonProperty("outwardIssue")]
        public Resources.JiraIssueRef OutwardIssue { get; set; }
    }
}
