/*
 * Converts request bodies to JSON and replies back from it, using one camel-case settings object
 * for both directions, so ZipFile is written and read as zipFile.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization
{
	internal class ExtensionServiceContentSerializer
	{
		private readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ContractResolver = new ExtensionServiceContractResolver() };

		internal string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, _settings);
		}

		internal T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, _settings);
		}
	}
}
