/*
 * Kinds of customization (custom, inherited or system), each with its lower-case serialized name;
 * Custom makes the hidden-for-mapping checks return false at once.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum CustomizationType
  {
    [EnumMember(Value = "custom")]
    Custom,
    [EnumMember(Value = "inherited")]
    Inherited,
    [EnumMember(Value = "system")]
    System
  }
}
