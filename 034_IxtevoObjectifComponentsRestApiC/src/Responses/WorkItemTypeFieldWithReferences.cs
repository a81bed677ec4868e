/*
 * Maps one field of a work item type together with its rules: allowed values, whether it is always
 * required, a default value, help text and the fields it depends on.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemTypeFieldWithReferences
    {
        /// <summary>
        /// AllowedValues and DefaultValue are typed as object, so they keep whatever JSON values
        /// arrive, without conversion to one fixed type.
        /// </summary>
        [JsonProperty("allowedValues")]
        public object[] AllowedValues { get; set; }

        [JsonProperty("alwaysRequired")]
        public bool AlwaysRequired { get; set; }

        [JsonProperty("defaultValue")]
        public object DefaultValue { get; set; }

        [JsonProperty("dependentFields")]
        public WorkItemFieldReference[] DependentFields { get; set; }

        [JsonProperty("helpText")]
        public string HelpText { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("referenceName")]
        public string ReferenceName { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
