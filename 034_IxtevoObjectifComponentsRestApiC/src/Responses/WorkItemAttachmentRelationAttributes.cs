/*
 * Holds the attribute values of an attachment relation, as deserialized by Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItemAttachmentRelationAttributes
    {
        /// <summary>
        /// Index, Uuid and Url carry no JsonProperty name, so they bind by property name, which
        /// Newtonsoft.Json matches without regard to case by default.
        /// </summary>
        public int Index { get; set; }

        public string Uuid { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The date properties are non-nullable DateTime, so a missing value leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "authorizedDate")]
        public DateTime AuthorizedDate { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "resourceCreatedDate")]
        public DateTime ResourceCreatedDate { get; set; }

        [JsonProperty(PropertyName = "resourceModifiedDate")]
        public DateTime ResourceModifiedDate { get; set; }

        [JsonProperty(PropertyName = "revisedDate")]
        public DateTime RevisedDate { get; set; }

        [JsonProperty(PropertyName = "resourceSize")]
        public long ResourceSize { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
