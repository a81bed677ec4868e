/*
 * Carries out the import or export chosen in the import/export dialog by delegating to the Azure
 * DevOps synchronization import or export command, picked by the dialog model's IsImport flag.
 * BeginExecute runs that work on a task-pool thread, sends any exceptions to the error provider
 * and resets IsWorking afterwards.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command which performs the action which is selected in the RestApiImportExportDialog in the system.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiImportExportDialogDoActionCommand : ViewModelCommand<RestApiImportExportDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(RestApiImportExportDialogModel contextViewModel, object contextView)
        {
            // IsImport is set by the import and export configuration commands when they query the
            // dialog, so the flag decides the direction; a new command instance is created for
            // each call.
            if (contextViewModel.IsImport)
            {
                var command = new AzureRestApiSynchronizationDialogImportFromAzureDevOpsCommand();
                command.Execute(contextViewModel);
            }
            else
            {
                var command = new AzureRestApiSynchronizationDialogExportToAzureDevOpsCommand();
                command.Execute(contextViewModel);
            }
        }

        #region Implementation of IAsyncViewModelCommand

        /// <see cref="IAsyncViewModelCommand.BeginExecute"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var t = Task.Factory
                        .StartNew(() => this.Execute((RestApiImportExportDialogModel)contextViewModel, contextView));

            // The continuation runs on success and failure alike, so IsWorking is reset after
            // every run.
            t.ContinueWith((task) =>
            {
                if (t.IsFaulted && t.Exception != null)
                {
                    foreach (Exception e in t.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                IsWorking = false;
            });
        }

        #endregion
    }
}
