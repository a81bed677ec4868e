/*
 * Takes the ReqIF import dialog back from the mapping step to the import step by asking the parent
 * dialog to show its import view. The command stays available only until the import has finished.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
      [CommandPosition(3900)]
      [CommandRequiredAccessRight(AccessKind.Read)]
   public class ReqIfImportDialogMappingViewNavigateBackCommand : ViewModelCommand<ReqIfImportDialogMappingViewModel>
   {
      public override void Execute(ReqIfImportDialogMappingViewModel contextViewModel, object contextView)
      {
         ((ReqIfImportDialogModel)contextViewModel.ParentViewModel).ShowImportView();
      }

      /// <summary>
      /// Once IsImportFinished is true, going back is blocked even if the base check allows it.
      /// </summary>
      public override bool CanExecute(ReqIfImportDialogMappingViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel) && !contextViewModel.IsImportFinished;
      }
   }
}
