/*
 * Saves an organisation road map chart instance dialog and shows its successor in the same window.
 * SaveDialogAndInitNew calls the core dialog service's InsertAndInitViewData operation with the
 * current dialog and re-parents the returned model to the old dialog's parent. Execute copies the
 * static dialog data across, switches and focuses the window's data context, and then drops the
 * old model from the factory. BeginExecute runs Execute on a background task, keeping IsWorking
 * true until it ends and reporting exceptions to the error provider.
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
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class OrganizationRoadMapChartInstanceDialogSaveAndNewCommand : ViewModelCommand<OrganizationRoadMapChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// String ids used to look up the service and operation that ExecuteOperation runs.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public override void Execute(OrganizationRoadMapChartInstanceDialogModel contextViewModel, object contextView)
        {
            // Static dialog data is copied after SaveDialogAndInitNew has returned a re-parented
            // model.
            OrganizationRoadMapChartInstanceDialogModel subViewModel = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, subViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, subViewModel);
            WpfViewService.PaneService.FocusFirstElement(subViewModel);
            // The old model is removed only after the window has been switched away from it.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }
        
        /// <summary>
        /// Runs the operation and returns its result as the next dialog, attached to the same
        /// parent as the current one.
        /// </summary>
        public OrganizationRoadMapChartInstanceDialogModel SaveDialogAndInitNew(OrganizationRoadMapChartInstanceDialogModel contextViewModel)
        {
            // When there is no parent, an empty list is passed instead of one holding null.
            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }

            // The dialog is passed as both context and input, and the returned model is cast to
            // the dialog type.
            var insertedViewModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                parentViewModels) as OrganizationRoadMapChartInstanceDialogModel;

            insertedViewModel.SetParentViewModel(contextViewModel.ParentViewModel);

            return insertedViewModel;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // IsWorking turns true before the background task starts and false again in its
            // continuation.
            Task task = Task.Factory.StartNew(() => Execute((OrganizationRoadMapChartInstanceDialogModel)contextViewModel, contextView));

            task.ContinueWith(a =>
            {
                // Exceptions from a faulted task are reported one by one and are not rethrown.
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
