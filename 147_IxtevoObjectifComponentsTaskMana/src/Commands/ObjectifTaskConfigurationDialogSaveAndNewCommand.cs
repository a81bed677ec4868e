/*
 * Saves the Task Configuration dialog's model and keeps the same dialog open on a freshly
 * initialized model, so the user can go straight on to the next entry. SaveDialogAndInitNew calls
 * a dialog-service insert operation and passes the parent view model along as extra context.
 * Execute then moves the window onto the returned model, focuses it, and removes the saved model
 * from the factory. BeginExecute runs Execute on a background task, sets IsWorking while it runs
 * and sends each inner exception of a failed run to ErrorProvider.
 */
#nullable enable

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    /// <summary>
    /// Supports saving the current Task Configuration dialog changes to
    /// the database, or creating a new Task Configuration if there is no Task Configuration
    /// created yet.
    /// Then it creates new Task Configuration in the same dialog.  
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
    public class ObjectifTaskConfigurationDialogSaveAndNewCommand : ViewModelCommand<ObjectifTaskConfigurationDialogModel>, IAsyncViewModelCommand
    {
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OPERATION_ID = "InsertAndInitViewData";

        /// <summary>
        /// Returns null when the operation's result is not an ObjectifTaskConfigurationDialogModel,
        /// a null result included. Otherwise it returns that new model, carrying the same parent as
        /// the saved one.
        /// </summary>
        public ObjectifTaskConfigurationDialogModel? SaveDialogAndInitNew(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            // The extra context list holds the parent only when there is one; without a parent it
            // stays empty.
            var additionalContextViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                additionalContextViewModels.Add(contextViewModel.ParentViewModel);
            }

            // The dialog model is passed both as the context and as the input view model of the
            // operation.
            if (ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, OPERATION_ID, contextViewModel, contextViewModel, additionalContextViewModels) is not ObjectifTaskConfigurationDialogModel initNew)
            {
                return null;
            }

            // The parent is copied so that the new model can later be inserted under the same
            // parent as the one just saved.
            initNew.SetParentViewModel(contextViewModel.ParentViewModel);
            return initNew;
        }

        public override void Execute(ObjectifTaskConfigurationDialogModel contextViewModel, object? contextView)
        {
            var initNew = SaveDialogAndInitNew(contextViewModel);
            // The window is rebound to the new model before the old model is removed from the
            // factory on the last step.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, initNew);
            WpfViewService.PaneService.FocusFirstElement(initNew);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            IsWorking = true;
            // The continuation runs whether Execute succeeds or faults, so IsWorking is reset in
            // both cases; no scheduler is given, so it runs on the default scheduler.
            var beginExecute = Task.Factory.StartNew(() => Execute((ObjectifTaskConfigurationDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith((c) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
