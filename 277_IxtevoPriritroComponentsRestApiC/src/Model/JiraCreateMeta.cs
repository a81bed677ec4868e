using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// The create meta data: the projects with their issue types and fields.
    /// </summary>
    public class JiraCreateMeta
    {
        [JsonProperty("projects")]
        public List<JiraProject> Projects { get; set; }
    }
}
