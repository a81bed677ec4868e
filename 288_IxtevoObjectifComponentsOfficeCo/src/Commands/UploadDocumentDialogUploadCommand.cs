using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  /// <summary>
  /// Declares the command with no own logic; all behavior comes from the base command.
  /// </summary>
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.List)]
  public class UploadDocumentDialogUploadCommand : ViewModelCommand<UploadDocumentDialogModel>
  {
  }
}
