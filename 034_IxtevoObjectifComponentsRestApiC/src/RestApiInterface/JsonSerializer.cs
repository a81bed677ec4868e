/*
 * Thin wrapper over JsonConvert that shares one default settings object for both directions, so
 * JsonProperty attributes decide the key names; Deserialize throws on malformed JSON.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface
{
    public class JsonSerializer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonSerializer()
        {
            this._settings = new JsonSerializerSettings();
        }

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }

        public T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, _settings);
        }
    }
}
