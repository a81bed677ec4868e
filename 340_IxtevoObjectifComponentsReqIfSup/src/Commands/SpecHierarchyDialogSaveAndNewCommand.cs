using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System;
using System.Threading.Tasks;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyDialogSaveAndNewCommand.
    /// <see cref="SpecHierarchyDialogSaveAndNewCommand"/>
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class SpecHierarchyDialogSaveAndNewCommand : ViewModelCommand<SpecHierarchyDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Identifies the service that saves the current dialog and returns a freshly initialised
        /// one.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        
        /// <summary>
        /// The operation name expected by that service; it must match the service's operation
        /// exactly.
        /// </summary>
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveAndNewCommand.</summary>
        /// <param name="contextViewModel">ContextViewModel of the ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveAndNewCommand.</param>
        /// <param name="contextView">ContextView of the ReqIfSupportComponent.SpecificationHierarchyCommandDialogSaveAndNewCommand.</param>
        public override void Execute(SpecHierarchyDialogModel contextViewModel, object contextView)
        {
            // Saving comes first because the new dialog model is the result of the save operation.
            var newDialogViewModel = SaveDialogAndInitNew(contextViewModel);

            // Copying the static data carries settings that should persist across entries over to
            // the new empty dialog.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);

            // The same window stays open and is rebound to the new model, so the user can enter
            // the next hierarchy without reopening.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);

            WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);

            // The old model is removed only after the window has been rebound, so the view never
            // points at a removed instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

        }

        /// <summary>
        /// Service method, to save the old data and initialize a new dialog view model.
        /// </summary>
        /// <param name="contextViewModel">The current context view model of the dialog.</param>
        /// <returns>The new instance of a dialog view model set of the same type of contextViewModel.</returns>
        public SpecHierarchyDialogModel SaveDialogAndInitNew(SpecHierarchyDialogModel contextViewModel)
        {
            var argumentsList = new List<ViewModel>();

            // A dialog without a parent passes an empty argument list instead of a null entry.
            if (contextViewModel.ParentViewModel != null)
            {
                argumentsList.Add(contextViewModel.ParentViewModel);
            }

            // The "as" cast gives null if the service returns another type, and the next line
            // would then throw.
            var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, argumentsList) as SpecHierarchyDialogModel;

            // The parent is set again on the new model, so later saves insert under the same
            // parent.
            result.SetParentViewModel(contextViewModel.ParentViewModel);

            return result;
        }
        /// <summary>Method, to execute  asynchronously in a seperate task.</summary>
        /// <param name="contextViewModel">The view model.</param>
        /// <param name="contextView">The view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // The busy flag is set on the calling thread before the task starts, so the command
            // shows busy at once.
            IsWorking = true;

            // Execute runs on a pool thread; the continuation below is the only place its
            // exceptions are observed.
            var task = Task.Factory.StartNew(() => Execute((SpecHierarchyDialogModel)contextViewModel, contextView));
            task.ContinueWith(c =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var ex in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }

                    // This runs whether the task succeeded or faulted, so the command never stays
                    // busy.
                    IsWorking = false;
                });
        }
    }
}
