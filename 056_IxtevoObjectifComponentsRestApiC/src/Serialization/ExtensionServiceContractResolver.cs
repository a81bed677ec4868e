/*
 * Camel-cases property names, so MainScriptPath appears in JSON as mainScriptPath.
 */
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Serialization
{
	internal class ExtensionServiceContractResolver : CamelCasePropertyNamesContractResolver
	{
	}
}
