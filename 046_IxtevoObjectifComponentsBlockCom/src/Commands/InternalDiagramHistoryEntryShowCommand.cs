/*
 * Shows the diagram state of a history entry. It queries an InternalBlockDiagramWindowModel from
 * the entry at depth 1, opens it in the document content host with its LocalRevisionDateTime
 * passed along, and records it on the parent history dialog as LastOpenedDiagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {


    [CommandPositionAttribute(0)]
    [CommandRequiredAccessRight(AccessKind.Read )]
    [IsSessionContextIndependentAttribute]
    public class InternalDiagramHistoryEntryShowCommand : ViewModelCommand<InternalDiagramHistoryEntryModel>
    {
        public override void Execute(InternalDiagramHistoryEntryModel contextViewModel, object contextView)
        {
            InternalBlockDiagramWindowModel showedModel = QueryDiagramModel( contextViewModel );

            // The parent view model is cast to InternalBlockDiagramHistoryDialogModel only after
            // this call, so an entry with another parent throws after the window is already open.
            WpfViewService.PaneService.OpenInDocumentContentHost( showedModel, true, false, false, showedModel.LocalRevisionDateTime );

            ((InternalBlockDiagramHistoryDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = showedModel;
        }

        public InternalBlockDiagramWindowModel QueryDiagramModel(InternalDiagramHistoryEntryModel contextViewModel)
        {
            return ViewModelService.QueryViewModel<InternalBlockDiagramWindowModel>( contextViewModel, 1, null );
        }
    }
}
