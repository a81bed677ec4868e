/*
 * Saves an earned value chart instance dialog and replaces it in the same window with the model
 * returned by the core dialog service's InsertAndInitViewData operation. Execute runs that
 * operation, attaches the returned model to the old dialog's parent, copies the static dialog
 * data, swaps and focuses the window's data context, and then removes the old model from the
 * factory. BeginExecute runs Execute on a background task, keeping IsWorking true until it ends
 * and passing any exceptions to the error provider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class EarnedValueChartInstanceDialogSaveAndNewCommand : ViewModelCommand<EarnedValueChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// The service and operation are addressed by these string ids at run time.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(EarnedValueChartInstanceDialogModel contextViewModel, object contextView)
        {
            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }

            // A single call stores the current dialog's data and yields the model for the next
            // dialog. The current dialog is passed as both context and input.
            var subViewModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                parentViewModels) as EarnedValueChartInstanceDialogModel;

            // The new model gets the old dialog's parent, which may be null, before any other data
            // is copied to it.
            subViewModel.SetParentViewModel(contextViewModel.ParentViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, subViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, subViewModel);
            WpfViewService.PaneService.FocusFirstElement(subViewModel);

            // Removal comes last, once the window already shows the new model.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // IsWorking stays true from before the task starts until the continuation resets it.
            Task task = Task.Factory.StartNew(() => Execute((EarnedValueChartInstanceDialogModel)contextViewModel, contextView));

            task.ContinueWith(a =>
            {
                // Faults are not rethrown. Each inner exception goes to the error provider
                // separately.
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
