/*
 * Shows the history dialog of a class diagram or diagram revision, and is offered only when the
 * session allows revisions. The base query builds the dialog model. If the command was started
 * from a revision, HistoryDialogService highlights an entry for that revision. The model is
 * removed from the view-model factory when the dialog closes.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(500)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class ClassDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ClassDiagramHistoryDialogModel>
  {
    #region Public Methods
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override ClassDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      var viewModelToShow = base.QueryViewModelToProceed(contextViewModel);

      // The 'as' cast yields null for an id that is not a RevisionEntityId, so highlighting
      // happens only in revision contexts.
      RevisionEntityId revisionId = DevianceContextEntityId as RevisionEntityId;
      // A missing dialog model or a non-revision context returns the model unchanged.
      if (viewModelToShow == null || revisionId == null)
      {
        return viewModelToShow;
      }

      // The service receives each entry's history view along with the revision id and marks the
      // entry to highlight.
      HistoryDialogService.HighlightNewestEntryBeforeRevision(
        viewModelToShow.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionId);

      return viewModelToShow;
    }
    #endregion Public Methods

    protected override void ShowView(ClassDiagramHistoryDialogModel viewModelToShow)
    {
      if (viewModelToShow == null)
      {
        return;
      }

      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
        {
          // Closing the dialog, whatever its result, removes the model from the factory.
          ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        });
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      // History is hidden unless the session's CreateRevisions flag is set. The cast throws if
      // SessionInfo is of another type.
      return base.CanExecute(contextViewModel)
             && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
