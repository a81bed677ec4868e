/*
 * Request body that sends a zip package with its main script path. ExecutionSource and
 * ExecutionParams must already hold JSON text, since they are written into the body raw rather
 * than as quoted strings.
 */
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	public class ExtensionDeploymentPackage
	{
		public string ZipFile { get; set; }

		public string MainScriptPath { get; set; }

		[JsonConverter(typeof(RawJsonConverter))]
		public string ExecutionSource { get; set; }

		[JsonConverter(typeof(RawJsonConverter))]
		public string ExecutionParams { get; set; }
	}
}
