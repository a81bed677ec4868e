/*
 * Opens the diagram of a requirements diagram history entry as an activated document tab at the
 * entry's revision time. It then records that diagram as LastOpenedDiagram on the parent history
 * dialog. It is available only when the base check passes and the session reports that revisions
 * are created.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.List)]
    [CommandPosition(0)]
    [IsSessionContextIndependent]
    public class RequirementsDiagramHistoryEntryViewShowCommand : ViewModelCommand<RequirementsDiagramHistoryEntryViewModel>
    {
        #region Overrides of ViewModelCommand<RequirementsDiagramHistoryEntryViewModel>

        public override bool CanExecute(RequirementsDiagramHistoryEntryViewModel contextViewModel)
        {
            // The session info is cast to ObjectifSessionInfo; when CreateRevisions is false, the
            // command is unavailable whatever the base result.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override void Execute(RequirementsDiagramHistoryEntryViewModel contextViewModel, object contextView)
        {
            RequirementsDiagramWindowModel diagramModel = QueryDiagramModel(contextViewModel);
            // The model's LocalRevisionDateTime goes as the last argument; the tab is activated on
            // opening, kept out of the saved layout, and its header is not refreshed on
            // reactivation.
            PaneService.OpenInDocumentContentHost(diagramModel, activateDiagramAfterOpening: true, saveInLayout: false, refreshTabHeaderOnReactivate: false, diagramModel.LocalRevisionDateTime);
            ((RequirementsDiagramHistoryDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = diagramModel;
        }

        public RequirementsDiagramWindowModel QueryDiagramModel(RequirementsDiagramHistoryEntryViewModel contextViewModel)
        {
            // The window model is queried from the framework with the history entry view model as
            // context; Execute uses it at once and stores it on the parent, which must be a
            // RequirementsDiagramHistoryDialogModel.
            var diagramModel = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(contextViewModel);
            return diagramModel;
        }
        #endregion
    }
}
