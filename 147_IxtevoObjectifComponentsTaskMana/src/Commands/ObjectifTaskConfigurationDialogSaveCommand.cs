/*
 * Persists the Task Configuration dialog's model and then closes its view. A model without an
 * EntityId is inserted under its parent with the "ObjectifTaskConfigurations" name and the result
 * is queried back as an ObjectifTaskConfigurationViewModel; a model with an id is updated.
 * BeginExecute runs this on a background task, reports inner exceptions of a failed run to
 * ErrorProvider and clears IsWorking afterwards.
 */
#nullable enable

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    /// <summary>
    /// Supports saving the current Task Configuration dialog changes to
    /// the database, or creating a new Task Configuration if there is no Task Configuration
    /// created yet.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create | RiaAccessScopes.AccessKind.Write)]
    public class ObjectifTaskConfigurationDialogSaveCommand : ViewModelCommand<ObjectifTaskConfigurationDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ObjectifTaskConfigurationDialogModel contextViewModel, object? contextView)
        {
            // The model leaves the factory before the insert or update starts.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

            // A null EntityId marks a model that has not been stored yet; the insert then needs a
            // non-null ParentViewModel.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<ObjectifTaskConfigurationViewModel>(contextViewModel.ParentViewModel!, contextViewModel, "ObjectifTaskConfigurations");
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // These steps are reached only when the insert or update returns normally; if either
            // throws, the view stays open and the model stays dirty.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            IsWorking = true;
            // The exception handling below reports failures through ErrorProvider instead of
            // letting them escape the background task.
            var beginExecute = Task.Factory.StartNew(() => Execute((ObjectifTaskConfigurationDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith((c) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
