/*
 * Reply holding a list of actions; Json.NET throws when the actions property is missing or null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
	public class ExtensionActionCollectionResponse
	{
		[JsonProperty(Required = Required.Always)]
		public List<ExtensionActionResponse> Actions { get; set; }
	}
}
