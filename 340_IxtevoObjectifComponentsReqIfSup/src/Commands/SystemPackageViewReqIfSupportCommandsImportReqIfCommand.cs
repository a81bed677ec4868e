/*
 * Offered on system package views, this command builds the ReqIF import dialog with the package
 * view as its context, switches it to the import step and shows it modally. The dialog instance is
 * removed from the view model factory only when ShowDialog returns true.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
      [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
      [CommandPosition(100)]
      [CommandRequiredAccessRight(AccessKind.None)]
   public class SystemPackageViewReqIfSupportCommandsImportReqIfCommand : ViewModelCommand<ViewModel>
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         ReqIfImportDialogModel importDialogView = ViewModelService.InitViewModel<ReqIfImportDialogModel>(contextViewModel);
         importDialogView.ShowImportView();

         if (ViewModelService.ViewService.ShowDialog(importDialogView, contextView))
         {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(importDialogView, true);
         }
      }
   }
}
