using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Declares only position and access right, with no body; it sits at position 1000, after
  /// close-all at 900.
  /// </summary>
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspacePaneContentViewCloseAllButThisCommand : ViewModelCommand<WorkspacePaneContentViewModel>
  {
  }
}
