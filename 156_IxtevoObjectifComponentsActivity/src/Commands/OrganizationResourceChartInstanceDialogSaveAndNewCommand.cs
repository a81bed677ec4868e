/*
 * Saves an organisation resource chart instance dialog and opens its successor in the same window.
 * SaveDialogAndInitNew sends the dialog to the core dialog service's InsertAndInitViewData
 * operation and attaches the returned model to the old dialog's parent. Execute then copies the
 * static dialog data, switches and focuses the window's data context, and removes the old model
 * from the factory. BeginExecute runs Execute on a background task, keeping IsWorking true until
 * it ends and passing any exceptions to the error provider.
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
    public class OrganizationResourceChartInstanceDialogSaveAndNewCommand : ViewModelCommand<OrganizationResourceChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// These string ids select the service and operation that ExecuteOperation calls.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(OrganizationResourceChartInstanceDialogModel contextViewModel, object contextView)
        {            
            // Static data is copied only after the new model has been re-parented inside
            // SaveDialogAndInitNew.
            OrganizationResourceChartInstanceDialogModel subViewModel = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, subViewModel);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, subViewModel);
            WpfViewService.PaneService.FocusFirstElement(subViewModel);
            // The old instance is removed only after the window has moved to the new model.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        /// <summary>
        /// Returns the operation's result as the successor dialog, already attached to the same
        /// parent as the current one.
        /// </summary>
        public OrganizationResourceChartInstanceDialogModel SaveDialogAndInitNew(OrganizationResourceChartInstanceDialogModel contextViewModel)
        {
            // An absent parent leaves the list empty rather than holding a null entry.
            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }

            // The current dialog is passed as both context and input, and the result is cast to
            // the dialog type.
            var insertedViewModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                parentViewModels) as OrganizationResourceChartInstanceDialogModel;

            insertedViewModel.SetParentViewModel(contextViewModel.ParentViewModel);

            return insertedViewModel;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // IsWorking is set before the task starts, and the continuation resets it whether the
            // task succeeded or faulted.
            Task task = Task.Factory.StartNew(() => Execute((OrganizationResourceChartInstanceDialogModel)contextViewModel, contextView));

            task.ContinueWith(a =>
            {
                // Each inner exception of a faulted task is sent to the error provider, and none
                // is rethrown.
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
