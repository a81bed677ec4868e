using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// The field values of an issue by field id, as read from JSON; a value is read in the
    /// type the caller asks for.
    /// </summary>
    public class JiraIssueFields : Dictionary<string, object>
    {
        /// <summary>
        /// False when the field is missing, null or cannot be read as T.
        /// </summary>
        public bool TryGetDeserializedValue<T>(string fieldId, out T value)
        {
            value = default(T);
            if (!TryGetValue(fieldId, out object raw) || raw == null)
            {
                return false;
            }
            if (raw is T typed)
            {
                value = typed;
                return true;
            }
            try
            {
                value = JToken.FromObject(raw).ToObject<T>();
                return value != null;
            }
            catch (JsonException)
            {
                return false;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a list-valued field; false when the field is missing, null or not a list of T.
        /// </summary>
        public bool TryGetDeserializedValues<T>(string fieldId, out IEnumerable<T> values)
        {
            var read = TryGetDeserializedValue(fieldId, out List<T> list);
            values = list;
            return read;
        }
    }
}
