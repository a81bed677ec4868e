/*
 * Shows a document template history entry as a read-only template dialog, available only when the
 * session creates revisions. Querying the model, flagging it read-only and showing it all happen
 * in Execute. The context view and view model are passed on to ShowDialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(200)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class DocumentTemplateHistoryEntryViewShowCommand : ViewModelCommand<DocumentTemplateHistoryEntryViewModel>
  {
    public override void Execute(DocumentTemplateHistoryEntryViewModel contextViewModel, object contextView)
    {
      DocumentTemplateDialogModel dialog = ViewModelService.QueryViewModel<DocumentTemplateDialogModel>(contextViewModel);
      dialog.IsReadOnly = true;
      // The close callback removes the dialog model from the factory for any result.
      ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true));
    }

    /// <summary>
    /// Requires both the base check and the session's CreateRevisions flag; the cast expects an
    /// ObjectifSessionInfo.
    /// </summary>
    public override bool CanExecute(DocumentTemplateHistoryEntryViewModel contextViewModel) => base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
  }
}
