using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Declares only position and access right, with no body of its own, so execution and enablement
  /// come from ViewModelCommand.
  /// </summary>
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspacePaneContentViewCloseAllCommand : ViewModelCommand<WorkspacePaneContentViewModel>
  {
  }
}
