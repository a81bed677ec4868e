/*
 * Opens the diagram of a history entry in a document pane. QueryDiagramModel fetches a
 * BlockDiagramWindowModel for the entry, preferring a cached one. Execute opens that model
 * together with its LocalRevisionDateTime, then records it on the parent dialog as
 * LastOpenedDiagram. The entry's ParentViewModel must be a BlockDiagramHistoryDialogModel, or the
 * direct cast throws.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class BlockDiagramHistoryEntryShowCommand : ViewModelCommand<BlockDiagramHistoryEntryModel>
  {
    public override void Execute(BlockDiagramHistoryEntryModel contextViewModel, object contextView)
    {
      var diagModel = QueryDiagramModel(contextViewModel);
      WpfViewService.PaneService.OpenInDocumentContentHost(diagModel, true, false, false, diagModel.LocalRevisionDateTime);
      var diagramHistoryDialogModel = (BlockDiagramHistoryDialogModel)contextViewModel.ParentViewModel;
      // Set after the pane is opened, so the dialog holds the diagram it showed most recently.
      diagramHistoryDialogModel.LastOpenedDiagram = diagModel;
    }

    public BlockDiagramWindowModel QueryDiagramModel(BlockDiagramHistoryEntryModel contextViewModel)
    {
      // PreferCache lets a model already known for this entry be reused instead of building a new
      // one.
      BlockDiagramWindowModel activatedDiagram = ViewModelService.QueryViewModel<BlockDiagramWindowModel>(
          contextViewModel, QueryBehaviour.PreferCache);

      return activatedDiagram;
    }
  }
}
