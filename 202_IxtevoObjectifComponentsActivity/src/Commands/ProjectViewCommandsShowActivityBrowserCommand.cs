/*
 * Menu command in the project view's "BrowserGroup", requiring read access, that opens the
 * activity browser. CanExecute allows it only for a non-null context whose entity is the active
 * project. Execute gets the browser view model through Init and opens it in a browser pane.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityBrowserComponent.ActivityBrowserViewModels.Commands
{
  [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
  [CommandPosition(100)]
  [WorkspaceMenuCommand("BrowserGroup", 10L)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class
    ProjectViewCommandsShowActivityBrowserCommand : ProceedToNextViewCmd<ViewModel, ActivityBrowserViewModel>
  {
    /// <inheritdoc />
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      ActivityBrowserViewModel activityBrowserViewModel = Init(contextViewModel, contextView);
      WpfViewService.PaneService.OpenBrowserPane(activityBrowserViewModel, false);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }

      // Projects other than the active one keep the command disabled.
      return WorkspaceService.IsActiveProject(contextViewModel.EntityId);
    }

    public ActivityBrowserViewModel Init(ViewModel contextViewModel, object contextView)
    {
      // Init is public, so the browser view model can be obtained without opening a pane.
      return ViewModelService.QueryViewModel<ActivityBrowserViewModel>(contextViewModel, 1, null);
    }
  }
}
