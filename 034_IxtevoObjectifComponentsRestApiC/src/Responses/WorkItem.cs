/*
 * Deserialized work item whose field values sit in a dictionary keyed by field name;
 * GetWorkItemTypeName and GetName read two fixed keys through TryGetFieldValue and return a value
 * only when it is a string.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class WorkItem
    {
        [Newtonsoft.Json.JsonProperty("_links")]
        public ReferenceLinks Links { get; set; }

        /// <summary>
        /// Keys are field reference names such as "System.Title", and lookups are case-sensitive;
        /// each value keeps whatever runtime type the JSON reader produced.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fields")]
        public Dictionary<string, object> Fields { get; set; }

        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("relations")]
        public WorkItemRelation[] Relations { get; set; }

        [Newtonsoft.Json.JsonProperty("rev")]
        public int Rev { get; set; }

        [Newtonsoft.Json.JsonProperty("url")]
        public string Url { get; set; }

        public string GetWorkItemTypeName()
        {
            // Returns null when Fields is null, the key is missing, or the value is not a string.
            if(TryGetFieldValue("System.WorkItemType", out var fieldValue))
            {
                if(fieldValue is string workItemTypeName)
                {
                    return workItemTypeName;
                }
            }
            return null;
        }

        public string GetName()
        {
            if (TryGetFieldValue("System.Title", out var fieldValue))
            {
                if (fieldValue is string name)
                {
                    return name;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false with fieldValue null when Fields is null or lacks the key, and returns
        /// true even when the stored value is itself null.
        /// </summary>
        public bool TryGetFieldValue(string fieldName, out object fieldValue)
        {
            fieldValue = null;
            if (this.Fields != null)
            {
                if (this.Fields.TryGetValue(fieldName, out fieldValue))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
