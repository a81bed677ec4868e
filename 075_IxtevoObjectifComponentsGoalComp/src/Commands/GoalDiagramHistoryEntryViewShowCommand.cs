/*
 * Opens a goal diagram history entry as a diagram window in the document content host, then
 * records that window on the parent history dialog as its last opened diagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class GoalDiagramHistoryEntryViewShowCommand : ViewModelCommand<GoalDiagramHistoryEntryViewModel> {
        public override void Execute(GoalDiagramHistoryEntryViewModel contextViewModel, object contextView) {
            var diagramModel = QueryDiagramModel(contextViewModel);
            // The window's own LocalRevisionDateTime is passed to the host; the cast on the next
            // line throws if the entry's parent is not a GoalDiagramHistoryDialogModel.
            WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel, true, false, false, diagramModel.LocalRevisionDateTime);
            ((GoalDiagramHistoryDialogModel) contextViewModel.ParentViewModel).LastOpenedDiagram = diagramModel;
        }

        public GoalDiagramWindowModel QueryDiagramModel(GoalDiagramHistoryEntryViewModel contextViewModel) {
            // The window model is queried with the entry as context and QueryBehaviour.CreateNew.
            return ViewModelService.QueryViewModel<GoalDiagramWindowModel>(contextViewModel, QueryBehaviour.CreateNew);
        }
    }
}
