/*
 * Shape of a query (flat, oneHop or tree), each serialized in camel case.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum QueryType
  {
    [EnumMember(Value = "flat")]
    Flat,
    [EnumMember(Value = "oneHop")]
    OneHop,
    [EnumMember(Value = "tree")]
    Tree
  }
}
