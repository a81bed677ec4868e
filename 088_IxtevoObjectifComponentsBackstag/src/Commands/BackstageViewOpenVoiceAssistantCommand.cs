/*
 * Backstage command that shows the floating panes and then opens the voice assistant, converted to
 * a view model, in a browser pane instead of the document content host; it defines no CanExecute
 * of its own.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class BackstageViewOpenVoiceAssistantCommand : ViewModelCommand<BackstageViewModel>
    {
        public override void Execute(BackstageViewModel contextViewModel, object contextView)
        {
            WpfViewService.PaneService.ShowFloatingPanes();
            WpfViewService.PaneService.OpenBrowserPane(ApplicationService.VoiceAssistant.ToViewModel(), false);
        }
    }
}
