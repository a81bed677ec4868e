/*
 * Saves a CustomizedViewType dialog and closes it. Execute removes the dialog model from the view
 * model factory, then inserts a new CustomizedViewTypeViewModel under the parent's
 * AdditionalChildren when the model has no EntityId, or updates it otherwise; it then clears
 * IsDirty and closes the view. BeginExecute sets IsWorking, runs Execute on a background task and,
 * in a continuation, passes every inner exception of a failed task to ErrorProvider before
 * clearing IsWorking. CanExecute decides whether a context element must be chosen before saving.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [CommandPosition(1700)]
    public class CustomizedViewTypeDialogSaveCommand : ViewModelCommand<CustomizedViewTypeDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

            // A null EntityId marks a CustomizedViewType that has not been stored yet.
            if (contextViewModel.EntityId == null)
            {
                // Add new CustomizedViewType
                ViewModelService.InsertViewModelAndQueryResult<CustomizedViewTypeViewModel>(contextViewModel.ParentViewModel, contextViewModel, "AdditionalChildren");
            }
            else
            {
                // Update existing CustomizedViewType
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;

            // Cleared here before the view closes; the continuation in BeginExecute clears it
            // again, which also covers a failed save.
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var worker = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((CustomizedViewTypeDialogModel)contextViewModel, contextView));

            // Callback method, called when Work completes			
            worker.ContinueWith(c =>
            {
                // The continuation runs whether the task completed or faulted, so IsWorking is
                // reset in both cases.
                if (worker.IsFaulted)
                {
                    // Add errors to ErrorService
                    if (worker.Exception != null)
                    {
                        foreach (var ex in worker.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                }

                // Reset Working IsWorking flag to false
                IsWorking = false;
            });
        }

        /// <summary>
        /// Saving is allowed when no context type or stereotype is set, or when the type is Project
        /// or Organization compared ignoring case; otherwise it is allowed only once a
        /// ContextElementId is assigned. For example, type Project with no element gives true,
        /// while any other type with no element gives false.
        /// </summary>
        public override bool CanExecute(CustomizedViewTypeDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Wenn noch kein Kontext ausgewählt wurde, dann speichern.
            if (String.IsNullOrWhiteSpace(contextViewModel.ContextElementFullTypeName) || String.IsNullOrWhiteSpace(contextViewModel.ContextElementStereoTypeName))
            {
                return true;
            }

            // Wenn der Kontext Project oder Organization ist, dann braucht der nicht ausgewählt zu sein, um "Speichern" zu ermöglichen.
            string elementFullTypeName = contextViewModel.ContextElementFullTypeName;

            if (elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", StringComparison.InvariantCultureIgnoreCase) ||
                elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return contextViewModel.ContextElementId != null;
        }
    }
}
