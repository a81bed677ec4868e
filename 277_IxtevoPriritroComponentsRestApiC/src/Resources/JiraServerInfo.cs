using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// The server version; VersionNumbers holds its parts, major first.
    /// </summary>
    public class JiraServerInfo
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("versionNumbers")]
        public int[] VersionNumbers { get; set; }

        [JsonProperty("deploymentType")]
        public string DeploymentType { get; set; }
    }
}
