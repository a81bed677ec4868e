/*
 * Saves a burn-up chart instance dialog and replaces it with a fresh one in the same window.
 * SaveDialogAndInitNew runs the dialog service's insert-and-init operation and returns the new
 * dialog model. Execute carries the static dialog data over to that model, rebinds the window to
 * it and drops the old instance from the factory. BeginExecute runs Execute on a background task,
 * reports each failure to the error provider and clears IsWorking afterwards.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class BurnupChartInstanceDialogSaveAndNewCommand : ViewModelCommand<BurnupChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public BurnupChartInstanceDialogModel SaveDialogAndInitNew(BurnupChartInstanceDialogModel contextViewModel)
        {
            // The context model is passed as both the context and the input argument. The result
            // is cast to BurnupChartInstanceDialogModel, so any other returned type makes the cast
            // throw.
            var saveDialogQueryResult = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                new List<ViewModel>(), // inputViewModels excluded currently because of performance reasons; they are currently only used for DialogModels; in that case the context and inputs view models are the same and would be transferred twice
                false
            );

            return (BurnupChartInstanceDialogModel)saveDialogQueryResult;
        }

        public override void Execute(BurnupChartInstanceDialogModel contextViewModel, object contextView)
        {
            var copyViewModel = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, copyViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, copyViewModel);
            WpfViewService.PaneService.FocusFirstElement(copyViewModel);
            // The old instance leaves the factory only after the window shows the copy; if any
            // earlier step throws, it stays registered.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute((BurnupChartInstanceDialogModel)contextViewModel, contextView));
            // Runs on success and on failure alike, so IsWorking is reset even when Execute threw.
            task.ContinueWith(a =>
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
