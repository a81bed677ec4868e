/*
 * Deserialization target for a single process returned by the server, with each JSON key mapped to
 * a property by its JsonProperty name.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class Process
    {
        [Newtonsoft.Json.JsonProperty("_links")]
        public ReferenceLinks ReferenceLinks { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// StringEnumConverter reads Type from its name string and writes it back as the name
        /// rather than a number; a name that matches no member fails deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ProcessType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }
    }
}
