/*
 * Opens the diagram revision of a history entry in a document pane and records it on the owning
 * history dialog. Execute gets the diagram window model through QueryDiagramModel and opens it in
 * the document content host, labelled with its local revision time. It then stores that model as
 * the dialog's LastOpenedDiagram.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Implements the show command for diagram history entries of UseCaseDiagramHistoryDialogModel.
  /// </summary>
  [CommandPosition(0)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  [IsSessionContextIndependent]
  public class UseCaseDiagramHistoryEntryShowCommand : ViewModelCommand<UseCaseDiagramHistoryEntryModel>
  {
    /// <inheritdoc />
    public override void Execute(UseCaseDiagramHistoryEntryModel contextViewModel, object contextView)
    {
      UseCaseDiagramWindowModel viewModelToShow = QueryDiagramModel(contextViewModel);
      // The pane is opened before the parent is cast to UseCaseDiagramHistoryDialogModel below. A
      // parent of another type therefore throws only after the diagram is already shown.
      WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true, false, false,
                                                           viewModelToShow.LocalRevisionDateTime);

      ((UseCaseDiagramHistoryDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow;
    }

    /// <summary>
    /// Queries the view model to proceed.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    public UseCaseDiagramWindowModel QueryDiagramModel(UseCaseDiagramHistoryEntryModel contextViewModel)
    {
      // This query passes AskForOpeningFurtherView, not the AlwaysAskForDistinctView option that
      // the dialog show commands use.
      return ViewModelService.QueryViewModel<UseCaseDiagramWindowModel>(contextViewModel, QueryExistingViewOption.AskForOpeningFurtherView);
    }
  }
}
