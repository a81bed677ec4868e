/*
 * Deserialization target for one work item type within a process, with its display data, flags,
 * behaviors and states.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class ProcessWorkItemType
    {
		/// <summary>
		/// Array properties stay null when their key is absent from the JSON; the process service
		/// asks for the states expansion so that States gets filled.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("behaviors")]
        public WorkItemTypeBehavior[] Behaviors { get; set; }

        [Newtonsoft.Json.JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// Unlike FieldType on fields, no converter is attached here, so unless CustomizationType
        /// itself declares one, Newtonsoft writes it as a number and reads either a number or a
        /// matching name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("customization")]
        public CustomizationType Customization { get; set; }

        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Newtonsoft.Json.JsonProperty("icon")]
        public string Icon { get; set; }

        [Newtonsoft.Json.JsonProperty("inherits")]
        public string Inherits { get; set; }

        [Newtonsoft.Json.JsonProperty("isDisabled")]
        public bool IsDisabled { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("referenceName")]
        public string ReferenceName { get; set; }

        [Newtonsoft.Json.JsonProperty("states")]
        public WorkItemStateResultModel[] States { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }
    }
}
