using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// A selected cascading option with its child option.
    /// </summary>
    public class JiraOptionWithChildValue
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("child")]
        public JiraSimpleValue Child { get; set; }
    }
}
