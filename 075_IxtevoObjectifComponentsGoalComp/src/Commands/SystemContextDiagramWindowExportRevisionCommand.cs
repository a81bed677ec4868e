/*
 * Exports the revision of an open system context diagram window through RevisionService; the
 * command can execute only when the session creates revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemContextDiagramWindowExportRevisionCommand : ViewModelCommand<SystemContextDiagramWindowModel> {
        public override void Execute(SystemContextDiagramWindowModel contextViewModel, object contextView) {
            RevisionService.ExportDiagramRevision(contextViewModel);
        }

        public override bool CanExecute(SystemContextDiagramWindowModel contextViewModel) {
            // Both the base check and the CreateRevisions flag must pass; the session info is cast
            // to ObjectifSessionInfo, and the cast throws for any other session type.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
