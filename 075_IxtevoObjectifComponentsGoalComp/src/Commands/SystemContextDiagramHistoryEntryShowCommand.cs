/*
 * Opens a system context diagram history entry as a diagram window in the document content host,
 * then stores that window on the parent history dialog as its last opened diagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SystemContextDiagramHistoryEntryShowCommand : ViewModelCommand<SystemContextDiagramHistoryEntryModel> {
        public override void Execute(SystemContextDiagramHistoryEntryModel contextViewModel, object contextView) {
            var diagramModel = QueryDiagramModel(contextViewModel);
            // The window's own LocalRevisionDateTime is passed to the host; the cast on the next
            // line throws if the entry's parent is not a SystemContextDiagramHistoryDialogModel.
            WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel, true, false, false, diagramModel.LocalRevisionDateTime);
            ((SystemContextDiagramHistoryDialogModel) contextViewModel.ParentViewModel).LastOpenedDiagram = diagramModel;
        }

        public SystemContextDiagramWindowModel QueryDiagramModel(SystemContextDiagramHistoryEntryModel contextViewModel) {
            // The window model is queried with the entry as context and QueryBehaviour.CreateNew.
            return ViewModelService.QueryViewModel<SystemContextDiagramWindowModel>(contextViewModel, QueryBehaviour.CreateNew);
        }
    }
}
