/*
 * A message reply: deserialization throws if message is absent, and the type is read from an enum
 * name string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	public class ExtensionMessageResponse
	{
		[JsonProperty(Required = Required.Always)]
		public string Message { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public ExtensionMessageResponseType MessageType { get; set; }
	}
}
