using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;
using System;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// A SaveAndNewCommand for the DialogModels. This command saves the
    /// current dialog model and starts it in "new" state. Editor details
    /// remain as they are.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(300)]
    public class PatternViewGroupDialogSaveAndNewCommand : ViewModelCommand<PatternViewGroupDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = @"InsertAndInitViewData";

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The context view model.
        /// </param>
        /// <param name="contextView">
        ///   The context view.
        /// </param>
        public override void Execute(PatternViewGroupDialogModel contextViewModel, object contextView)
        {
            // Create new instance and copy static details to it
            var newViewModel = SaveDialogAndInitNew(contextViewModel);
            // Copies the static dialog data from the saved dialog to the new one, so editor
            // details remain as they were.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newViewModel);

            // Change data context to new view model to allow editing to move on in dialog
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newViewModel);

            // Focus first element to make it easier, for keyboard navigation
            WpfViewService.PaneService.FocusFirstElement(newViewModel);

            // Because of state change mapping some handlers are left behind, so we must clean those up here
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        public PatternViewGroupDialogModel SaveDialogAndInitNew(PatternViewGroupDialogModel contextViewModel)
        {
            // Insert into same owner
            var parentsForInsertInitNew = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentsForInsertInitNew.Add(contextViewModel.ParentViewModel);
            }

            // Inserts the current dialog and returns a fresh dialog model in new state under the
            // same parent. The parent list is empty when there is no parent.
            var ret = (PatternViewGroupDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId, OperationId, contextViewModel, contextViewModel, parentsForInsertInitNew);

            // Set DataContext To parent for initial attempt, after failure we do not have a valid owner link to parent any more
            ret.SetParentViewModel(contextViewModel.ParentViewModel);

            return ret;
        }

        /// <summary>
        /// Begins execution of the command to refresh the asynchronous command.
        /// This method is called by UI thread.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The ViewModel of the command context. Must be passed as is to the
        ///   Execute method.
        /// </param>
        /// <param name="contextView">
        ///   The context View used by the command. Must be passed as is to the
        ///   Execute method.
        /// </param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs off the UI thread. Errors are reported through ErrorProvider, and
            // IsWorking is always reset.
            var task = Task.Factory.StartNew(
                () => this.Execute(
                        (PatternViewGroupDialogModel)contextViewModel,
                        contextView));
            task.ContinueWith(
                (t) =>
                        {
                            if (task.IsFaulted && task.Exception != null)
                            {
                                foreach (var exception in task.Exception.InnerExceptions)
                                {
                                    ErrorProvider.Instance.AddError(exception);
                                }
                            }

                            IsWorking = false;
                        });
        }
    }
}
