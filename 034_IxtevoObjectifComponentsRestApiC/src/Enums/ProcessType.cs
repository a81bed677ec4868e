/*
 * Kinds of process (custom, inherited or system), each serialized under its lower-case name.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum ProcessType
  {
    [EnumMember(Value = "custom")]
    Custom,
    [EnumMember(Value = "inherited")]
    Inherited,
    [EnumMember(Value = "system")]
    System
  }
}
