using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// The transitions an issue can take now.
    /// </summary>
    public class JiraTransitionsMeta
    {
        [JsonProperty("transitions")]
        public List<JiraTransition> Transitions { get; set; }
    }
}
