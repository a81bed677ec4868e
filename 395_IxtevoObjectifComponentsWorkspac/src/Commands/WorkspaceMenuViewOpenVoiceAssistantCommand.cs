/*
 * Opens the application's voice assistant, converted to a view model, in a browser pane from the
 * workspace menu; nothing happens when no voice assistant is available.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(800)]
  [IsSessionContextIndependent]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class WorkspaceMenuViewOpenVoiceAssistantCommand : ViewModelCommand<WorkspaceMenuViewModel>
  {
    public override void Execute(WorkspaceMenuViewModel contextViewModel, object contextView)
    {
      // Returning early means ToViewModel is never called on a null assistant.
      if (ApplicationService.VoiceAssistant == null)
        return;

      WpfViewService.PaneService.OpenBrowserPane(ApplicationService.VoiceAssistant.ToViewModel(), false);
    }
  }
}
