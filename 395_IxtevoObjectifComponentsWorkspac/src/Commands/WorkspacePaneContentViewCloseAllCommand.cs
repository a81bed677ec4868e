using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Closes every content of the panes of the context's kind under its first-level pane, each as the
  /// close command closes one, so all documents go whichever split pane holds them.
  /// </summary>
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspacePaneContentViewCloseAllCommand : ViewModelCommand<WorkspacePaneContentViewModel>
  {
    public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
    {
      CloseAll(contextViewModel, contextView, null);
    }

    /// <summary>
    /// Closes the contents of the panes of the context's kind under its first-level pane, except
    /// <paramref name="contentToKeep"/>; one list of removed panes serves all the closes.
    /// </summary>
    internal static void CloseAll(WorkspacePaneContentViewModel contextViewModel, object contextView, WorkspacePaneContentViewModel contentToKeep)
    {
      if (!(contextViewModel.ParentViewModel is WorkspacePaneViewModel paneViewModel))
        return;

      // The list is taken first, because each close changes the pane collections searched here.
      var contentsToClose = paneViewModel.GetTopLevelPane().WithChildren(pane => pane.WorkspacePanes)
        .Where(pane => pane.PaneKind == paneViewModel.PaneKind)
        .SelectMany(pane => pane.WorkspacePaneContents)
        .Where(content => content != contentToKeep)
        .ToList();

      var closeCommand = new WorkspacePaneContentViewCloseCommand();
      var removedPanes = new List<WorkspacePaneViewModel>();
      foreach (var content in contentsToClose)
        closeCommand.Init(content, contextView, removedPanes);
    }
  }
}
