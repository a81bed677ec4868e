/*
 * Creates a use case from the dialog's contents. Execute marks the dialog as accepted, has its
 * panes closed on the UI thread, inserts the model as a new use case and passes the result to
 * SafeProcessResultAction. BeginExecute runs Execute on a background task and reports any
 * exceptions from it.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(4700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class UseCaseDialogCreateUseCaseCommand : ViewModelCommand<UseCaseDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            // Set first so CanClose does not ask about unsaved changes while the panes close.
            contextViewModel.DialogResult = true;

            // Dispatched to the UI thread because Execute may run on a background task.
            ViewModelService.ViewService.Dispatch(
                new Action(() => WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel)));

            var useCase = ViewModelService.InsertViewModelAndQueryResult<UseCaseViewModel>(contextViewModel, contextViewModel);

            // Hands the inserted use case to the dialog's result action, if it has one.
            contextViewModel.SafeProcessResultAction(useCase);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // IsWorking stays true until the continuation below has reported any faults.
            Task task = Task.Factory.StartNew(() => this.Execute((UseCaseDialogModel)contextViewModel, contextView));

            task.ContinueWith(
                t =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
