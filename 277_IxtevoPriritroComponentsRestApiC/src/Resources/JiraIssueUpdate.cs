using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    /// <summary>
    /// The body that creates or edits an issue (field values by field id) or moves it along a transition.
    /// </summary>
    public class JiraIssueUpdate
    {
        [JsonProperty("fields")]
        public IDictionary<string, object> Fields { get; set; } = new Dictionary<string, object>();

        [JsonProperty("transition")]
        public JiraTransition Transition { get; set; }

        /// <summary>
        /// Sets the value of a field; a second call for the same field replaces the value.
        /// </summary>
        public void AddItemToFields(string fieldId, object value)
        {
            Fields[fieldId] = value;
        }
    }
}
