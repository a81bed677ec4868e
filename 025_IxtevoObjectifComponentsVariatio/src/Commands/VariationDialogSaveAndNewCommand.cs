/*
 * Implements save-and-new for the variation dialog: the current model is passed to a dialog
 * service operation that stores it and returns a newly initialised model. Static dialog data is
 * then copied onto that model, the window is rebound to it and the old model is removed from the
 * factory. BeginExecute runs this sequence on a background task, sets IsWorking while it runs and
 * passes any exceptions to the error provider.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class VariationDialogSaveAndNewCommand : ViewModelCommand<VariationDialogModel>,
        IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        public VariationDialogModel SaveDialogAndInitNew(VariationDialogModel contextViewModel)
        {
            // The list stays empty when the dialog has no parent, so the operation then receives
            // no parent.
            var parentViewModelList = new List<ViewModel>();

            // sets parent ViewModel 
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModelList.Add(contextViewModel.ParentViewModel);
            }

            // insert Dialog in Database
            var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                contextViewModel, contextViewModel, parentViewModelList) as VariationDialogModel;

            // set correct parent on result ViewModel
            result.SetParentViewModel(contextViewModel.ParentViewModel);

            return result;
        }

        public override void Execute(VariationDialogModel contextViewModel, object contextView)
        {
            // The old model is removed from the factory only at the end, after the window has been
            // rebound to the returned model.
            var result = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, result);

            // Change ViewModelAssignments
            PaneService.ChangeWindowDataContext(contextViewModel, result);

            // focus on first Element on View
            PaneService.FocusFirstElement(result);

            // remove ViewModel form Factory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);

        }
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs off the calling thread, so this method returns before the save has
            // finished.
            var task = Task.Factory.StartNew(() => Execute((VariationDialogModel)contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // Each inner exception of a faulted task is reported separately, and IsWorking is
                // reset afterwards whether or not the task failed.
                if (task.IsFaulted && task.Exception != null)
                    foreach (var error in task.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(error);

                IsWorking = false;
            });

        }
    }
}
