/*
 * Resources expose just one read-only Path string.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources
{
  internal interface IExtensionServiceResource
  {
    string Path { get; }
  }
}
