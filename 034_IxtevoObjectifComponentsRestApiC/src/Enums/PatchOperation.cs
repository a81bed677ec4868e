/*
 * The six JSON Patch operations, add, copy, move, remove, replace and test, each serialized under
 * its lower-case name.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum PatchOperation
  {
    [EnumMember(Value = "add")]
    Add,
    [EnumMember(Value = "copy")]
    Copy,
    [EnumMember(Value = "move")]
    Move,
    [EnumMember(Value = "remove")]
    Remove,
    [EnumMember(Value = "replace")]
    Replace,
    [EnumMember(Value = "test")]
    Test
  }
}
