/*
 * Saves a use-case dialog by calling string-named operations of UseCaseService, then clears the
 * dirty flag, resets IsWorking and closes the view. Dialogs nested in a UseCaseNodeDialogModel are
 * saved through "SaveUseCaseNodeDialog", and all others through "SaveUseCaseDialog". The saved
 * view model is recorded as Opened in the element access history. On the node path this always
 * happens; on the plain path it happens only for a newly created use case with a non-null result.
 * BeginExecute wraps Execute in a background task and reports its exceptions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{    
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogSaveCommand : ViewModelCommand<UseCaseDialogModel>, IAsyncViewModelCommand
    {

        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            // Removes the parent node dialog model when there is one, otherwise the dialog itself,
            // before any save operation runs.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.ParentViewModel is UseCaseNodeDialogModel ? contextViewModel.ParentViewModel : contextViewModel, true);
            List<ViewModel> list = new List<ViewModel>();
            if (contextViewModel.ParentViewModel is UseCaseNodeDialogModel)
            {
                UseCaseNodeDialogModel useCaseNodeDialogModel = contextViewModel.ParentViewModel as UseCaseNodeDialogModel;
                // The related list stays empty when the node has no parent.
                if (useCaseNodeDialogModel.ParentViewModel != null)
                {
                    list.Add(useCaseNodeDialogModel.ParentViewModel);
                }
                ViewModel viewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseService", "SaveUseCaseNodeDialog", useCaseNodeDialogModel, useCaseNodeDialogModel, list, false, null);
                ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, new ViewModel[] { viewModel });
            }
            else
            {
                // Taken before the save, so the new-entity checks below reflect the state when
                // saving began.
                bool flag = contextViewModel.EntityId == null;
                ViewModel viewModel2 = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseService", "SaveUseCaseDialog", contextViewModel, contextViewModel, list, false, null);
                if (flag)
                {
                    // Called for every new use case, even when the result is null. Only the
                    // history entry below is guarded against null.
                    contextViewModel.SafeProcessResultAction(viewModel2);
                }
                if (flag && viewModel2 != null)
                {
                    ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, new ViewModel[] { viewModel2 });
                }
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(delegate
            {
                Execute((UseCaseDialogModel)(object)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(delegate
            {
                // Each inner exception of the failed task is reported, and IsWorking is cleared in
                // all cases.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (System.Exception innerException in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(innerException);
                    }
                }
                this.IsWorking = false;
            });
        }
    }
}
