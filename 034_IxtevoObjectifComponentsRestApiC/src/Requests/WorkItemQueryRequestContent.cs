/*
 * JSON body of a WIQL query, holding the query text under the key query.
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  public class WorkItemQueryRequestContent
  {
    //
    // Required
    //

    // query 
    [JsonProperty("query")]
    public string Query { get; set; }

  }

}
