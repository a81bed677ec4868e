/*
 * Exports the revision of an open goal diagram window through RevisionService; the command can
 * execute only when the session creates revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(1900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalDiagramWindowExportRevisionCommand : ViewModelCommand<GoalDiagramWindowModel> {
        public override void Execute(GoalDiagramWindowModel contextViewModel, object contextView) {
            RevisionService.ExportDiagramRevision(contextViewModel);
        }

        public override bool CanExecute(GoalDiagramWindowModel contextViewModel) {
            // Both the base check and the CreateRevisions flag must pass; the session info is cast
            // to ObjectifSessionInfo, and the cast throws for any other session type.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
