/*
 * Shows a historical activity diagram from a history entry in the document host and records it on
 * the parent history dialog. The window model is queried at depth 1, opened with its
 * LocalRevisionDateTime, and then stored on the parent's LastOpenedDiagram property.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ModelActivityDiagramHistoryEntryShowCommand : ViewModelCommand<ModelActivityDiagramHistoryEntryModel>
    {       
        public override void Execute(ModelActivityDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            var diagramModel = QueryDiagramModel(contextViewModel);
            // Passes three fixed flags and the diagram's LocalRevisionDateTime to the pane
            // service.
            WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel, true, false, false, diagramModel.LocalRevisionDateTime);
            // Direct cast: a parent that is not a ModelActivityDiagramHistoryDialogModel throws
            // InvalidCastException. This happens after the diagram has already been opened.
            var modelActivity = (ModelActivityDiagramHistoryDialogModel)contextViewModel.ParentViewModel;
            modelActivity.LastOpenedDiagram = diagramModel;
        }
        
        public ActivityDiagramWindowModel QueryDiagramModel(ModelActivityDiagramHistoryEntryModel contextViewModel)
        {
          // Queried from the history entry itself at depth 1.
          return ViewModelService.QueryViewModel<ActivityDiagramWindowModel>(contextViewModel, 1);
        }
    }
}
