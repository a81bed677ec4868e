/*
 * Opens the history dialog for a ReqIf exchange or one of its revisions. It needs only read access
 * and is enabled only when the session creates revisions. When the command runs in the context of
 * a revision id, the newest history entry before that revision is highlighted. The dialog's view
 * model is removed from the factory once the dialog closes.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(800)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfExchangeRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class ReqIfExchangeCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ReqIfExchangeHistoryDialogModel>
  {
    public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override ReqIfExchangeHistoryDialogModel QueryViewModelToProceed(
      Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
    {
      ReqIfExchangeHistoryDialogModel modelToProceed = base.QueryViewModelToProceed(contextViewModel);
      // Without a model, or when the deviance context is not a revision id, the model is returned
      // with nothing highlighted.
      if (modelToProceed == null || !(this.DevianceContextEntityId is Ixtevo.RiaFramework.RiaViewData.RevisionEntityId revisionEntityId))
        return modelToProceed;
      // Each exchange entry is projected to its inner element history entry, so the shared
      // highlighting service can work on it.
      HistoryDialogService.HighlightNewestEntryBeforeRevision(modelToProceed.HistoryEntryView.Select<ReqIfExchangeHistoryEntryViewModel, ElementHistoryEntryViewModel>(he => he.ElementHistoryEntryView), revisionEntityId);
      return modelToProceed;
    }

    protected override void ShowView(ReqIfExchangeHistoryDialogModel viewModelToShow)
    {
      if (viewModelToShow == null)
        return;
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
      {
        // The view model is released from the factory when the dialog closes, whatever the dialog
        // result.
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
      });
    }

    public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
    {
      // Without revision creation in the session there is no history to show, so the command stays
      // disabled.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) (ViewModelService.SessionInfo)).CreateRevisions;
    }
  }
}
