/*
 * Writes a string property into JSON as raw JSON text instead of a quoted string, so the string
 * {"a":1} is written as the object {"a":1}.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization
{
	internal class RawJsonConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteRawValue(value.ToString());
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			return JToken.Load(reader).ToString(Formatting.None);
		}
		public override bool CanConvert(System.Type objectType)
		{
			return (typeof(string).IsAssignableFrom(objectType));
		}

		/// <summary>
		/// With CanRead false, Json.NET reads these properties its default way and never calls
		/// ReadJson.
		/// </summary>
		public override bool CanRead => false;
	}
}
