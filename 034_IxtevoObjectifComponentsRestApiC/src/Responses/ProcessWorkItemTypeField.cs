/*
 * Deserialization target for one field of a work item type within a process, with its flags,
 * default value and data type.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class ProcessWorkItemTypeField
    {
        [Newtonsoft.Json.JsonProperty("allowGroups")]
        public bool AllowGroups { get; set; }

        [Newtonsoft.Json.JsonProperty("customization")]
        public CustomizationType Customization { get; set; }

        /// <summary>
        /// Declared as object, so the runtime type follows the JSON: strings, numbers and booleans
        /// arrive as .NET primitives, and objects and arrays arrive as JToken instances.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("defaultValue")]
        public object DefaultValue { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("readOnly")]
        public bool ReadOnly { get; set; }

        [Newtonsoft.Json.JsonProperty("referenceName")]
        public string ReferenceName { get; set; }

        [Newtonsoft.Json.JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// StringEnumConverter writes FieldType as its member name and parses it from a name
        /// string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public FieldType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }
    }
}
