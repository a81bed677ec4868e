/*
 * Fail or Omit error handling; Fail comes first, so it is the default.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum WorkItemErrorPolicy
  {
    [EnumMember(Value = "fail")]
    Fail,
    [EnumMember(Value = "omit")]
    Omit
  }
}
