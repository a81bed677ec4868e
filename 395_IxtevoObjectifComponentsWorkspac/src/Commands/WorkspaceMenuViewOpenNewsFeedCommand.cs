/*
 * Opens the application's newsfeed, converted to a view model, in the document content host from
 * the workspace menu, passing its remaining options as fixed flags and a default DateTime.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(900)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspaceMenuViewOpenNewsFeedCommand : ViewModelCommand<WorkspaceMenuViewModel>
  {
    public override void Execute(WorkspaceMenuViewModel contextViewModel, object contextView)
    {
      WpfViewService.PaneService.OpenInDocumentContentHost(ApplicationService.Newsfeed.ToViewModel(), true, true, false, default(DateTime), false);
    }
  }
}
