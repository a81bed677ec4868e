namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the <see cref="CreateTestSetExecutionDialogSourcesViewDoCreateCommand" />.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CreateTestSetExecutionDialogSourcesViewDoCreateCommand : ViewModelCommand<CreateTestSetExecutionDialogSourcesViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation ids are matched by string on the backend, so renaming the service
        /// class there breaks this call without a compile error.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionService";
        private const string OperationId = "CreateTestSetExecution";

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">The context viewmodel.</param>
        /// <param name="contextView">The visual representation of the viewmodel.</param>
        public override void Execute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, object contextView)
        {
            CreateTestSetExecutionDialogModel parentViewModel = (CreateTestSetExecutionDialogModel)contextViewModel.ParentViewModel;
            // Both dialog pages are passed as inputs so the operation sees the properties and the
            // chosen sources together; the dialog's own parent is the context the execution is
            // created in.
            ViewModel result = ViewModelService.ExecuteOperation(
                                    ModelServiceId,
                                    OperationId,
                                    parentViewModel.ParentViewModel,
                                    contextViewModel.OwnerEntityId,
                                    new List<ViewModel> { parentViewModel, contextViewModel },
                                    Enumerable.Empty<ViewModel>(),
                                    false,
                                    null);
            // Runs before the dirty flags are cleared, so a failure here leaves both pages marked
            // dirty.
            parentViewModel.SafeProcessResultAction(result);

            // reset dirty property
            contextViewModel.IsDirty = false;
            // The properties page may never have been opened, in which case there is no view to
            // reset.
            if (parentViewModel.PropertiesView != null)
            {
                 parentViewModel.PropertiesView.IsDirty = false;
            }
        }

        /// <summary>
        /// Creates a new task to start the command asynchronously.
        /// The command is executed on a background task and the view is closed when it succeeds.
        /// </summary>
        /// <param name="contextViewModel">The viewmodel to apply this command to.</param>
        /// <param name="contextView">The visual representation of the viewmodel.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts, and cleared in the continuation on both success and
            // failure.
            this.IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(
                () =>
                {
                    this.Execute((CreateTestSetExecutionDialogSourcesViewModel)contextViewModel, contextView);
                });
            // The continuation runs whether the task faulted or not, so IsWorking is always reset.
            beginExecute.ContinueWith(
                (c) =>
                {
                    // On failure every inner exception is reported and the view stays open so the
                    // user can retry.
                    if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    {
                        foreach (var ex in beginExecute.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                    else
                    {
                        // The view is closed only when Execute finished without throwing.
                        ViewModelService.ViewService.CloseView(contextView);
                    }

                    this.IsWorking = false;
                });
        }
    }
}
