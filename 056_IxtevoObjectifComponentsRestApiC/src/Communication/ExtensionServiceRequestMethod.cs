/*
 * The HTTP verbs a query can use for its request.
 */
using System.Net.Http;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication
{
  internal enum ExtensionServiceRequestMethod
  {
    GET,
    PUT,
    POST,
    DELETE
  }
}
