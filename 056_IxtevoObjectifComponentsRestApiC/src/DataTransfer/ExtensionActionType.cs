/*
 * Kinds of extension action, each with a fixed integer code.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer
{
  public enum ExtensionActionType
  {
    PrintMessage = 0,
    UpdateSource = 1,
    CopySource = 2,
    File = 3,
  }
}
