/*
 * Whether a query yields work items or work item links, serialized as workItem or workItemLink.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum QueryResultType
  {
    [EnumMember(Value = "workItem")]
    WorkItem,
    [EnumMember(Value = "workItemLink")]
    WorkItemLink
  }

}
