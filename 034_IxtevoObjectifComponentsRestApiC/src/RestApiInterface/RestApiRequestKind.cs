/*
 * HTTP method of a request; the request classes return one as their RequestKind.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface
{
  public enum RestApiRequestKind
  {
    Get,
    Put,
    Post,
    Patch,
    Delete
  }
}
