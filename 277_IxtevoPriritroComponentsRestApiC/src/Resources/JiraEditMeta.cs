using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// The fields an issue can be edited in, by field id.
    /// </summary>
    public class JiraEditMeta
    {
        [JsonProperty("fields")]
        public IDictionary<string, JiraFieldMeta> Fields { get; set; }
    }
}
