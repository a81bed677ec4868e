/*
 * Maps one project entry of the projects list onto properties via Newtonsoft.Json names. State and
 * visibility are read as enum names through StringEnumConverter. A text value that matches no
 * member of ProjectState or ProjectVisibility makes deserialization fail.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class TeamProjectReference
    {
        [JsonProperty("abbreviation")]
        public string Abbreviation { get; set; }

        [JsonProperty("defaultTeamImageUrl")]
        public string DefaultTeamImageUrl { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("revision")]
        public int Revision { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("state")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProjectState ProjectState { get; set; }

        [JsonProperty("visibility")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProjectVisibility ProjectVisibility { get; set; }
    }
}
