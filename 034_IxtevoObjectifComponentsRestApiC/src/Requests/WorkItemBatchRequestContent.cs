using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Requests
{
  /// <summary>
  /// Body of a work item batch read. StringEnumConverter writes the enum members by name, so
  /// WorkItemExpand and ErrorPolicy go out as text rather than numbers. Both are value types,
  /// defaulting to the first member, All and Fail. ErrorPolicy is always written; WorkItemExpand
  /// is written only when Fields is not set.
  /// </summary>
  public class WorkItemBatchRequestContent
  {
    // $expand          Optional. A value that controls the expansion parameter of the work item. This defines the level of complexity of data returned.
    [JsonProperty("$expand")]
    [JsonConverter(typeof(StringEnumConverter))]
    public WorkItemExpand WorkItemExpand { get; set; }

    // The service does not accept $expand together with fields.
    public bool ShouldSerializeWorkItemExpand()
    {
      return Fields == null;
    }

    //
    // Optional
    //

    // asOf             Optional. Specific date at which to query from. 
    [JsonProperty("asOf")]
    public string AsOf { get; set; }

    // errorPolicy      Optional. A value specifying how to treat error policy. Fail or Omit. 
    [JsonProperty("errorPolicy")]
    [JsonConverter(typeof(StringEnumConverter))]
    public WorkItemErrorPolicy ErrorPolicy { get; set; }

    // fields           Optional. A collection of string fields, separated by a comma. 
    [JsonProperty("fields")]
    public string[] Fields { get; set; }

    // ids              Optional. The identifiers of the requested work items. 
    [JsonProperty("ids")]
    public int[] Ids { get; set; }

  }

}
