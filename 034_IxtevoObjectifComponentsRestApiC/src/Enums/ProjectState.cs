/*
 * States a project can be in, plus All, with camel-case serialized names such as createPending and
 * wellFormed; All is the first member, so it is the default value.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum ProjectState
  {
    [EnumMember(Value = "all")]
    All,
    [EnumMember(Value = "createPending")]
    CreatePending,
    [EnumMember(Value = "deleted")]
    Deleted,
    [EnumMember(Value = "deleting")]
    Deleting,
    [EnumMember(Value = "new")]
    New,
    [EnumMember(Value = "unchanged")]
    Unchanged,
    [EnumMember(Value = "wellFormed")]
    WellFormed
  }
}
