using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  /// <summary>
  /// Closes every content of the workspace's panes of the context's kind, each as the close command
  /// closes one, so all documents go whichever split pane holds them.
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
    /// Closes the contents of the workspace's panes of the context's kind (of its first-level pane's
    /// when that stands in no workspace), except <paramref name="contentToKeep"/>; one list of
    /// removed panes serves all the closes.
    /// </summary>
    internal static void CloseAll(WorkspacePaneContentViewModel contextViewModel, object contextView, WorkspacePaneContentViewModel contentToKeep)
    {
      if (!(contextViewModel.ParentViewModel is WorkspacePaneViewModel paneViewModel))
        return;

      // The list is taken first, because each close changes the pane collections searched here.
      var topLevelPane = paneViewModel.GetTopLevelPane();
      var panes = topLevelPane.ParentViewModel is WorkspaceViewModel workspaceViewModel
        ? workspaceViewModel.GetAllWorkspacePanes()
        : topLevelPane.WithChildren(pane => pane.WorkspacePanes);
      var contentsToClose = panes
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
