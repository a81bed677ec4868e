/*
 * Refreshes the list of project components that the cloud storage import dialog can offer. Execute
 * reuses two static helpers of the import command, first querying the available components and
 * then writing them into the dialog model. BeginExecute runs the same steps on a background task
 * and keeps IsWorking true while it runs.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.None)]
    [CommandPosition(300)]
    public class ImportProjectComponentsFromCloudStorageDialogRefreshAvailableProjectComponentsCommand: ViewModelCommand<ImportProjectComponentsFromCloudStorageDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ImportProjectComponentsFromCloudStorageDialogModel contextViewModel, object contextView)
        {
            var availableComponents = ProjectImportMenuCommandsImportProjectComponentsFromCloudStorageCommand.QueryAvailableProjectComponents();
            ProjectImportMenuCommandsImportProjectComponentsFromCloudStorageCommand.RefreshAvailableProjectComponents(contextViewModel, availableComponents);
        }

        /// <summary>
        /// IsWorking is set before the task starts and cleared in the continuation, which runs
        /// whether the task succeeds or fails.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(delegate
            {
                Execute((ImportProjectComponentsFromCloudStorageDialogModel) contextViewModel, contextView);
            });
            task.ContinueWith(delegate
            {
                // A faulted task wraps its errors in an AggregateException, so each inner
                // exception is reported separately.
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
