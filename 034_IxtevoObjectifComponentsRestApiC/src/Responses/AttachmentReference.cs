/*
 * Holds the id and url of an attachment as read from JSON; the work item requests use only Url
 * when linking it.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class AttachmentReference
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
