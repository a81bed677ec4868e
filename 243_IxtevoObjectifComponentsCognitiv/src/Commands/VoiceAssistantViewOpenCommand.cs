/*
 * Opens the voice assistant in a browser pane and loads it first if the application service does
 * not hold one yet.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Opens the VoiceAssistantView
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class VoiceAssistantViewOpenCommand : ViewModelCommand<VoiceAssistantViewModel>
    {
        public override void Execute(VoiceAssistantViewModel contextViewModel, object contextView)
        {
            // Loading is attempted only when no voice assistant is present.
            if (ApplicationService.VoiceAssistant == null)
            {
                ApplicationService.LoadVoiceAssistant();
            }

            // If loading still produced no assistant, nothing is opened.
            if (ApplicationService.VoiceAssistant == null)
            {
                return;
            }

            var isDetailed = false;
            // Passing false for isDetailed opens the pane in its non-detailed form.
            WpfViewService.PaneService.OpenBrowserPane(ApplicationService.VoiceAssistant.ToViewModel(), isDetailed);
        }
    }
}
