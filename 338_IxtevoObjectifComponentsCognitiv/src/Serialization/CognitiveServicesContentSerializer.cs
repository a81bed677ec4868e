/*
 * Converts objects to and from JSON with Newtonsoft, always through one settings object whose
 * resolver camel-cases property names.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Serialization
{
    internal class CognitiveServicesContentSerializer
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new CognitiveServicesContractResolver() };

        internal string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }

        internal T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, _settings);
        }

        /// <summary>
        /// Runs the plain deserialization on a pool thread.
        /// </summary>
        internal async Task<T> DeserializeAsync<T>(string value)
        {
            // Uses the same settings as Deserialize but runs on a thread-pool task that is
            // awaited, so parse errors surface from the await.
            return await Task.Run(() => JsonConvert.DeserializeObject<T>(value, _settings));
        }
    }
}
