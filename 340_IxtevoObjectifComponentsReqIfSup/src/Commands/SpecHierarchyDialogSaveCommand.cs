/*
 * Write-access save command for the SpecHierarchy dialog that either inserts a new hierarchy under
 * its parent or updates an existing one, then clears the dirty flag and closes the dialog view.
 * BeginExecute runs the same Execute on a background task, sets IsWorking while it runs and
 * reports any task exceptions through ErrorProvider.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyDialogSaveCommand.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SpecHierarchyDialogSaveCommand : ViewModelCommand<SpecHierarchyDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveCommand.</summary>
        /// <param name="contextViewModel">ContextViewModel of the ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveCommand.</param>
        /// <param name="contextView">ContextView of the ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveCommand.</param>
        public override void Execute(SpecHierarchyDialogModel contextViewModel, object contextView)
        {
            // The removal happens before saving, so it takes effect even if the insert or update
            // below throws.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId marks an entity that has not been stored yet; the parent's type then
            // decides which view model type the inserted row gets.
            if (contextViewModel.EntityId == null)
            {
                // Both branches insert into the parent's SpecHierarchies list at index 0; a parent
                // that matches neither branch gets no insert, yet the dialog is still marked clean
                // and closed.
                if (contextViewModel.ParentViewModel is SystemSpecificationViewModel || contextViewModel.ParentViewModel is SystemSpecHierarchyViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<SystemSpecHierarchyViewModel>(contextViewModel.ParentViewModel, contextViewModel, "SpecHierarchies", 0);
                }
                else if (contextViewModel.ParentViewModel is SpecificationPaneModel || contextViewModel.ParentViewModel is SpecHierarchyViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<SpecHierarchyViewModel>(contextViewModel.ParentViewModel, contextViewModel, "SpecHierarchies", 0);
                }
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // Reached only when saving did not throw; on an exception the dialog stays dirty and
            // open.
            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>Method, to execute  asynchronously in a seperate task.</summary>
        /// <param name="contextViewModel">The view model.</param>
        /// <param name="contextView">The view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute((SpecHierarchyDialogModel)contextViewModel, contextView));
            // The continuation runs whether the task faults or not, so IsWorking is reset either
            // way; a failed cast to SpecHierarchyDialogModel also surfaces here as a fault.
            task.ContinueWith(c =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var ex in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
