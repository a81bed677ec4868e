/*
 * Goes back from element selection in the ReqIF export dialog. It clears the selection view's
 * MarkLockedElements flag and asks the parent export dialog model to show the exchange view again,
 * passing null.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
   [CommandPosition (400)]
   [CommandRequiredAccessRight (AccessKind.List)]
   public class ReqIfExportDialogSelectElementsViewNavigateBackCommand : ProceedToNextViewCmd<ReqIfExportDialogSelectElementsViewModel, ReqIfExportDialogExchangeViewModel>
   {
      public override void Execute(ReqIfExportDialogSelectElementsViewModel contextViewModel, object contextView)
      {
         var exportDialogModel = (ReqIfExportDialogModel)contextViewModel.ParentViewModel;
         contextViewModel.MarkLockedElements = false;
         exportDialogModel.ShowExchangeView(null);
      }
   }
}
