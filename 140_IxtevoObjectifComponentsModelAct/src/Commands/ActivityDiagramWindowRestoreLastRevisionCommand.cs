/*
 * Restores the last revision of the diagram shown in an activity diagram window after the user
 * confirms. It requires Delete access, and like the export command it is available only when the
 * session's CreateRevisions setting is on.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ActivityDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<ActivityDiagramWindowModel>
    {
        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {
            // Both texts are localized without a fallback and are passed straight to the
            // confirmation dialog.
            string question = LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion");
            string caption = LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption");

            // The restore runs only when Confirm returns true; a declined prompt leaves the
            // diagram untouched.
            if (ViewModelService.ViewService.Confirm(question, caption, contextViewModel))
            {
                RevisionService.RestoreLastDiagramRevision(contextViewModel);
            }
        }

        public override bool CanExecute(ActivityDiagramWindowModel contextViewModel)
        {                     
            // Same gate as the export command: the base check first, then the session's
            // CreateRevisions flag.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }      
    }
}
