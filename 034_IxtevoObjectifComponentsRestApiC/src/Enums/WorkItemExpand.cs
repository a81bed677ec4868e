/*
 * How much of a work item to expand, serialized in lower case; All comes first, so it is the
 * default value.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum WorkItemExpand
  {
    [EnumMember(Value = "all")]
    All,
    [EnumMember(Value = "fields")]
    Fields,
    [EnumMember(Value = "links")]
    Links,
    [EnumMember(Value = "none")]
    None,
    [EnumMember(Value = "relations")]
    Relations
  }
}
