/*
 * Maps the result of deleting a work item, with the deleted item itself carried in Resource as a
 * WorkItem.
 */
using Newtonsoft.Json;
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemDelete
    {
        /// <summary>
        /// Code is a plain int, so it reads as 0 when the JSON omits it.
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("deletedBy")]
        public string DeletedBy { get; set; }

        /// <summary>
        /// DeletedDate keeps the raw string from the JSON and is not parsed into a DateTime.
        /// </summary>
        [JsonProperty("deletedDate")]
        public string DeletedDate { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("project")]
        public string Project { get; set; }

        [JsonProperty("resource")]
        public WorkItem Resource { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
