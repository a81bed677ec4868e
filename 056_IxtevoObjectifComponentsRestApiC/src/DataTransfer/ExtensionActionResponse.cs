/*
 * One action reply: a required type read from an enum name string, plus data kept as raw JSON.
 * DataAsString needs Data to be set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	public class ExtensionActionResponse
	{
		[JsonProperty(Required = Required.Always)]
		[JsonConverter(typeof(StringEnumConverter))]
		public ExtensionActionType ActionType { get; set; }

		public JRaw Data { get; set; }

		public string DataAsString
		{
			get { return Data.Value.ToString(); }
		}
	}
}
