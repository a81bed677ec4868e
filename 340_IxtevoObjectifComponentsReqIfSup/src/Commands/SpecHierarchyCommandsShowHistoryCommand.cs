/*
 * Read-access, session-context-independent command that opens a SpecHierarchyHistoryDialogModel
 * for SpecHierarchy and SpecHierarchyRevision entities. The base GenericProceedToNextViewCmd
 * obtains the history view. QueryViewModelToProceed highlights the newest entry before a revision
 * when the command's DevianceContextEntityId is a RevisionEntityId. ShowView opens the history as
 * a dialog and removes it from ViewModelFactory once it closes. The command is enabled only while
 * the session's CreateRevisions flag is true.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(800)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecHierarchyRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class SpecHierarchyCommandsShowHistoryCommand : GenericProceedToNextViewCmd<SpecHierarchyHistoryDialogModel>
  {

    #region Command overrides

    public override void Execute( ViewModel contextViewModel, object contextView )
    {
      base.Execute( contextViewModel, contextView );
    }

    #endregion Command overrides

    #region GenericProceedToNextViewCmd overrides

    public override SpecHierarchyHistoryDialogModel QueryViewModelToProceed( ViewModel contextViewModel )
    {
      SpecHierarchyHistoryDialogModel historyView = base.QueryViewModelToProceed( contextViewModel );
      // The "as" cast yields null for any other id type, and then no entry is highlighted.
      RevisionEntityId revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
      if( historyView != null && revisionEntityId != null )
      {
        HistoryDialogService.HighlightNewestEntryBeforeRevision( historyView.HistoryEntryView.Select( he => he.ElementHistoryEntryView ), revisionEntityId );
      }

      return historyView;
    }

    protected override void ShowView( SpecHierarchyHistoryDialogModel viewModelToShow )
    {
      // A null history view from the query opens no dialog.
      if( viewModelToShow == null )
      {
        return;
      }

      // The close callback runs whatever the dialog's result is. It removes the view model from
      // the factory with removeForceVisible set.
      ViewModelService.ViewService.ShowDialog( viewModelToShow, null, null, result =>
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModelToShow, removeForceVisible: true );
      } );
    }

    #endregion GenericProceedToNextViewCmd overrides

    public override bool CanExecute( ViewModel contextViewModel )
    {
      // The base check runs first, and && short-circuits. The cast to ObjectifSessionInfo is
      // evaluated only when the base allows, and it throws InvalidCastException for another
      // session info type.
      return base.CanExecute( contextViewModel ) && ( (ObjectifSessionInfo) ViewModelService.SessionInfo ).CreateRevisions;
    }
  }
}
