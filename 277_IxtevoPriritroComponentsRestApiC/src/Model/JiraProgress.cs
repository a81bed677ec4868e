using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// The progress of an issue.
    /// </summary>
    public class JiraProgress
    {
        [JsonProperty("progress")]
        public long Progress { get; set; }

        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("percent")]
        public string Percent { get; set; }
    }
}
