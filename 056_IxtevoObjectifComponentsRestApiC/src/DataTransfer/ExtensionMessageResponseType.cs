/*
 * Message severity, from Info (0) through Warning (1) to Error (2).
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
  public enum ExtensionMessageResponseType
  {
    Info = 0,
    Warning = 1,
    Error = 2
  }
}
