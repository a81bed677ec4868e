/*
 * Saves the pattern dialog and replaces it with a fresh one in the same window. The DialogService
 * operation InsertAndInitViewData receives the dialog model and returns a newly initialised model.
 * Static dialog data is copied across, the window's data context is switched, focus is moved, and
 * the old model is dropped from the factory. BeginExecute runs Execute on a background task, keeps
 * IsWorking set while it runs, and reports every inner exception to the error provider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PatternDialogSaveAndNewCommand : ViewModelCommand<PatternDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public PatternDialogModel SaveDialogAndInitNew(PatternDialogModel contextViewModel)
        {
            // The dialog model is passed as both context and input, with an empty refresh list.
            // The as cast yields null if the operation returns something other than a
            // PatternDialogModel.
            var initialisedDialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>()) as PatternDialogModel;
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, initialisedDialog);
            return initialisedDialog;
        }

        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            var initialisedDialog = SaveDialogAndInitNew(contextViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, initialisedDialog);
            WpfViewService.PaneService.FocusFirstElement(initialisedDialog);
            // The old model leaves the factory only after the window already shows and focuses the
            // new one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The continuation below is given no scheduler, so it runs on TaskScheduler.Current
            // rather than on the UI synchronization context used by the pattern setting commands.
            var task = Task.Factory.StartNew(() => Execute((PatternDialogModel)contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // Each inner exception of the task's AggregateException is logged separately.
                // IsWorking is cleared whether or not the task faulted.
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
