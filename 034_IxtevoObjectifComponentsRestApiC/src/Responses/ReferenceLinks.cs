/*
 * Keeps the "links" JSON value as an untyped object.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses
{
    public class ReferenceLinks
    {
        [Newtonsoft.Json.JsonProperty("links")]
        public object Links { get; set; }

    }
}
