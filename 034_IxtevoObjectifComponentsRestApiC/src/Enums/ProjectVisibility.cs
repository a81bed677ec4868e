/*
 * Whether a project is private or public; Private comes first, so it is the default.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum ProjectVisibility
  {
    [EnumMember(Value = "private")]
    Private,
    [EnumMember(Value = "public")]
    Public
  }
}
