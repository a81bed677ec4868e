using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Closes what close-all closes except the context's own content; it sits at position 1000, after
  /// close-all at 900.
  /// </summary>
  [CommandPosition(1000)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspacePaneContentViewCloseAllButThisCommand : ViewModelCommand<WorkspacePaneContentViewModel>
  {
    public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
    {
      WorkspacePaneContentViewCloseAllCommand.CloseAll(contextViewModel, contextView, contextViewModel);
    }
  }
}
