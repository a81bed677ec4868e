/*
 * Saves an element group dialog and at once replaces it with a fresh, empty dialog in the same
 * window. BeginExecute runs Execute on a background task and reports any failures. Execute saves
 * through the dialog service, copies the static data across, moves the window's data context and
 * focus to the new model, and then drops the old model from the view model factory. The parent
 * view model is carried over, so each later save refreshes the same list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupDialogSaveAndNewCommand
        : ViewModelCommand<ElementGroupDialogModel>, IAsyncViewModelCommand
    {
        #region Constants

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        #endregion Constants

        #region Public Methods

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts and cleared in the continuation whether the
            // task succeeded or faulted. Each inner exception of a faulted task goes to
            // ErrorProvider instead of being rethrown.
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((ElementGroupDialogModel)contextViewModel, contextView);
            });

            beginExecute.ContinueWith(c =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                IsWorking = false;
            });
        }

        public override void Execute(ElementGroupDialogModel contextViewModel, object contextView)
        {
            var newDialog = SaveDialogAndInitNew(contextViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);

            CoreViewServices.WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            CoreViewServices.WpfViewService.PaneService.FocusFirstElement(newDialog);

            // The old model is removed from the factory only after the window has switched to the
            // new one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public ElementGroupDialogModel SaveDialogAndInitNew(ElementGroupDialogModel contextViewModel)
        {
            List<ViewModel> viewModelsToRefresh = new List<ViewModel>();

            // Add ParentViewModel to Refresh
            if (contextViewModel.ParentViewModel != null)
            {
                viewModelsToRefresh.Add(contextViewModel.ParentViewModel);
            }

            // One service call inserts the edited group and returns a newly initialised dialog
            // model. When a parent is present, it is refreshed so that it shows the inserted
            // group.
            var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel,
                viewModelsToRefresh, conversationData: null) as ElementGroupDialogModel;

            result.SetParentViewModel(contextViewModel.ParentViewModel);
            return result;
        }

        #endregion Public Methods
    }
}
