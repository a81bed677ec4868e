/*
 * Holds the commands of the import-file-products dialog view model. Two of them create the
 * select-target command of a nested sub-dialog and run it on that sub-dialog. The save command
 * copies the selected target id from each sub-dialog that is present into TargetId. It also saves
 * that sub-dialog's selection settings through a setting service operation, then clears the dirty
 * flag and closes the view. Save is enabled only when the base check and CanExecuteImport agree.
 * It runs on a background task whose faults go to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(500)]
    public class ImportFileProductsDialogViewSelectActivityPortTargetCommand : ViewModelCommand<ImportFileProductsDialogViewModel>
    {
        public override void Execute(ImportFileProductsDialogViewModel contextViewModel, object contextView)
        {
            // A new command runs on the nested activity-port dialog, which is passed on without a
            // null check.
            new SelectActivityPortTargetDialogSelectTargetCommand().Execute(contextViewModel.SelectActivityPortTargetDialog, contextView);
        }
    }
    
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(600)]
    public class ImportFileProductsDialogViewSelectTargetCommand : ViewModelCommand<ImportFileProductsDialogViewModel>
    {
        public override void Execute(ImportFileProductsDialogViewModel contextViewModel, object contextView)
        {
            // A new command runs on the nested target-and-stereotype dialog, which is passed on
            // without a null check.
            new SelectTargetAndStereoTypeDialogSelectTargetCommand().Execute(contextViewModel.SelectTargetAndStereoTypeDialog, contextView);
        }
    }
    
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(400)]
    public class ImportFileProductsDialogViewSaveCommand : ViewModelCommand<ImportFileProductsDialogViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// This is the service id that ExecuteOperation uses to reach the settings update
        /// operations.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";

        public override void Execute(ImportFileProductsDialogViewModel contextViewModel, object contextView)
        {
            // The two blocks are independent; when both sub-dialogs exist, TargetId ends up with
            // the stereotype dialog's id because it is assigned second.
            if (contextViewModel.SelectActivityPortTargetDialog != null)
            {
                contextViewModel.TargetId = contextViewModel.SelectActivityPortTargetDialog.SelectedTargetId;   
                // The sub-dialog is passed both as the context and as the only argument of the
                // settings operation.
                ViewModelService.ExecuteOperation(SettingServiceId, "UpdateSelectTargetSettings",
                                                  contextViewModel.SelectActivityPortTargetDialog,
                                                  new[] {contextViewModel.SelectActivityPortTargetDialog});
            }
            if(contextViewModel.SelectTargetAndStereoTypeDialog != null)
            {
                contextViewModel.TargetId = contextViewModel.SelectTargetAndStereoTypeDialog.SelectedTargetId;
                ViewModelService.ExecuteOperation(SettingServiceId, "UpdateSelectTargetAndStereoTypeSettings",
                                                  contextViewModel.SelectTargetAndStereoTypeDialog,
                                                  new[] {contextViewModel.SelectTargetAndStereoTypeDialog});
            }
            // IsDirty is reset before CloseView is called, and the view is closed with true.
            IsWorking = false;
            contextViewModel.IsDirty = false;
            ViewModelService.ViewService.CloseView(contextView, true);
        }

        public override bool CanExecute(ImportFileProductsDialogViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            
            // The view model itself decides whether the import can run.
            return contextViewModel.CanExecuteImport();
        }
        
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginner = Task.Factory.StartNew(() => 
                                                     {
                                                         // The cast is needed because BeginExecute takes the
                                                         // base ViewModel; any other type throws inside the
                                                         // task and is reported through the continuation.
                                                         Execute((ImportFileProductsDialogViewModel) contextViewModel, contextView);
                                                     });        
            // The continuation reports each inner exception and clears IsWorking, whether the task
            // succeeded or failed.
            beginner.ContinueWith(_ =>
                                      {
                                          if (beginner.IsFaulted && beginner.Exception != null)
                                          {
                                              foreach (var exception in beginner.Exception.InnerExceptions)
                                              {
                                                  ErrorProvider.Instance.AddError(exception);
                                              }
                                          }
                                          IsWorking = false;
                                      });
        }
    }
}
