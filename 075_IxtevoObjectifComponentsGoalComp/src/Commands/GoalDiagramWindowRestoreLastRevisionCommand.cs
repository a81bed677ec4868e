/*
 * Restores the last diagram revision of an open goal diagram window once the user confirms. It
 * needs write access and can execute only when the session creates revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<GoalDiagramWindowModel> {
        public override void Execute(GoalDiagramWindowModel contextViewModel, object contextView) {
            // Nothing is restored if the user declines the localized confirmation, which is shown
            // with the window model as its context.
            if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"), LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"), contextViewModel))
                RevisionService.RestoreLastDiagramRevision(contextViewModel);
        }

        public override bool CanExecute(GoalDiagramWindowModel contextViewModel) {
            // This is the same gate as the export command: the base check plus the CreateRevisions
            // flag of the ObjectifSessionInfo session.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
