using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// The answer of the issue link type resource.
    /// </summary>
    public class JiraIssueLinkTypes
    {
        [JsonProperty("issueLinkTypes")]
        public List<JiraIssueLinkType> IssueLinkTypes { get; set; }
    }
}
