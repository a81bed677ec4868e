/*
 * Saves a signal property dialog into the right owner and then closes its view. The owner depends
 * on the dialog's parent. Under a signal node, the property is saved into the node's Signal; under
 * a signal, into that signal's SignalProperties. Any other parent inserts or updates the dialog
 * model directly. BeginExecute runs the save on a background task and reports failures.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SignalPropertyDialogSaveCommand : ViewModelCommand<SignalPropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(SignalPropertyDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is SignalNodeViewModel)
            {
                var tempParentViewModel = contextViewModel.ParentViewModel as SignalNodeViewModel;
                // For a node parent, the property belongs to the node's Signal, so that signal is
                // the owner, and the node-specific view model type is produced.
                DialogSaveService.Execute<SignalNodeSignalPropertyViewModel>(contextViewModel,
                    tempParentViewModel.Signal,
                    new DialogSaveServiceOptions
                    {
                        OwnerCollectionPropertyName = "SignalProperties"
                    });
            }
            else if(contextViewModel.ParentViewModel is SignalViewModel)
            {
                // For a signal parent, the parent itself owns the SignalProperties collection.
                DialogSaveService.Execute<SignalPropertyViewModel>(contextViewModel,
                    contextViewModel.ParentViewModel,
                    new DialogSaveServiceOptions
                    {
                        OwnerCollectionPropertyName = "SignalProperties"
                    });
            }
            else
            {
                // A null EntityId means the property has never been stored, so it is inserted;
                // otherwise the existing entity is updated.
                if (contextViewModel.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<SignalPropertyViewModel>(contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel);
                }
                // IsDirty is cleared only in this branch; the two owner-based branches do not
                // touch it here.
                contextViewModel.IsDirty = false;
            }
            IsWorking = false;
            // With a null view there is nothing to close, so only the save and the IsWorking reset
            // happen.
            if (contextView != null)
            {
                ViewModelService.ViewService.CloseView(contextView);
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
                {
                    Execute((SignalPropertyDialogModel)contextViewModel, contextView);
                });
            task.ContinueWith(c =>
                {
                    // On failure each inner exception is reported separately, and IsWorking is
                    // reset either way.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
