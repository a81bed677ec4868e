using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// A field value given by its value.
    /// </summary>
    public class JiraSimpleValue
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
