/*
 * Saves an extension command dialog, closes its view and marks the dialog clean. If the dialog has
 * no entity id it is inserted and queried back into its parent; otherwise it is updated.
 * BeginExecute runs Execute on a background task, with IsWorking true while it runs, and passes
 * any fault to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Command for Saving a <see cref="ExtensionCommandDialogModel"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [CommandPosition(1900)]
    public class ExtensionCommandDialogSaveCommand : ViewModelCommand<ExtensionCommandDialogModel>, IAsyncViewModelCommand
    {

        /// <summary>
        /// Execute the command on the <see cref="ExtensionCommandDialogModel"/>.
        /// </summary>
        /// <param name="contextViewModel">the <see cref="ExtensionCommandDialogModel"/></param>
        /// <param name="contextView">the view the command is executed on.</param>
        public override void Execute(ExtensionCommandDialogModel contextViewModel, object contextView)
        {
            // The dialog model is taken out of the view-model factory before it is stored; the
            // second argument passes true.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId marks a dialog that has never been stored. The inserted result is
            // queried back as an ExtensionCommandViewModel into the parent's "ExtensionCommands"
            // collection, the same collection name the create command gives its base.
            if (contextViewModel.EntityId == null)
            {
                //insert new
                ViewModelService.InsertViewModelAndQueryResult<ExtensionCommandViewModel>(contextViewModel.ParentViewModel, 
                                                                                            contextViewModel, 
                                                                                            "ExtensionCommands"
                );
            }
            else
            {
                //update
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // These lines run only if the insert or update did not throw, so a failed store leaves
            // the dialog dirty and its view open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// <see cref="IAsyncViewModelCommand.BeginExecute"/>
        /// </summary>
        /// <param name="contextViewModel">the instance of the viewmodel</param>
        /// <param name="contextView"> the UI element which will be visualized.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute runs off the calling thread. The cast requires an
            // ExtensionCommandDialogModel; any other view model makes the task fault with
            // InvalidCastException.
            Task executeTask = Task.Factory.StartNew(() =>
            {
                Execute((ExtensionCommandDialogModel)contextViewModel, contextView);
            });

            // The continuation runs whether the task succeeded or faulted.
            executeTask.ContinueWith(a =>
            {
                if (executeTask.IsFaulted &&
                    executeTask.Exception != null)
                {
                    // Faults arrive wrapped in an AggregateException, so each inner exception is
                    // reported on its own.
                    foreach (var ex in executeTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                // IsWorking is cleared on every outcome, faulted or not.
                IsWorking = false;
            });
        }
    }

}
