/*
 * Shows a document history entry as a read-only document dialog, offered only when the session
 * creates revisions. The dialog model is queried for the entry and flagged read-only by
 * QueryViewModelToProceed, then ShowView displays it. When the dialog closes, ShowView removes the
 * model from the view model factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class DocumentHistoryEntryViewShowCommand : ProceedToNextViewCmd<DocumentHistoryEntryViewModel, DocumentDialogModel>
  {
    public override DocumentDialogModel QueryViewModelToProceed(
      DocumentHistoryEntryViewModel contextViewModel)
    {
      DocumentDialogModel documentDialogModel = ViewModelService.QueryViewModel<DocumentDialogModel>(contextViewModel);
      documentDialogModel.IsReadOnly = true;
      return documentDialogModel;
    }

    protected override void ShowView(DocumentDialogModel viewModelToShow)
    {
      // Removal runs in the close callback for every dialog result, so the queried model is
      // released however the dialog is dismissed.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
      });
    }

    /// <summary>
    /// Both the base check and the session's CreateRevisions flag must hold. The cast expects the
    /// session info to be an ObjectifSessionInfo.
    /// </summary>
    public override bool CanExecute(DocumentHistoryEntryViewModel contextViewModel) => base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
  }
}
