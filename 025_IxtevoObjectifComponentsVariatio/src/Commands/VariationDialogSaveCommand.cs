/*
 * Saves a variation dialog. BeginExecute marks the command as working and runs Execute in a task;
 * Execute writes the dialog back through ViewModelService, clears the dirty flag and closes the
 * view. Faults from the task are reported through ErrorProvider, and IsWorking is reset in either
 * case.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class VariationDialogSaveCommand : ViewModelCommand<VariationDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(VariationDialogModel contextViewModel, object contextView)
        {
            //we need this to make sure that we do not update an older model instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId marks a dialog with no stored entity yet, so it is inserted under
            // its parent; otherwise the existing entity is updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModel(contextViewModel.ParentViewModel, contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // These lines run only when the insert or update returned normally; on an exception
            // the dialog stays open and dirty.
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // BeginExecute returns without waiting. The cast throws inside the task when
            // contextViewModel is not a VariationDialogModel, and that ends as a fault handled
            // below.
            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((VariationDialogModel)contextViewModel, contextView);
            });

            // Each inner exception of the task's AggregateException goes to ErrorProvider, and
            // IsWorking is reset whether or not the task faulted.
            beginExecute.ContinueWith(t =>
            {
                if (beginExecute.IsFaulted)
                {
                    if (beginExecute.Exception != null)
                    {
                        foreach (var error in beginExecute.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(error);
                        }
                    }
                }
                this.IsWorking = false;
            });
        }
    }
}
