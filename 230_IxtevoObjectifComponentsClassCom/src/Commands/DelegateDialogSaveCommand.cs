/*
 * Saves a delegate dialog and closes its view. A model without an entity id is inserted into a
 * "Delegates" collection; otherwise it is updated. For a new delegate, a diagram class node as
 * parent means the insert goes to the node's Class instead of the parent itself. BeginExecute runs
 * Execute on a background task and keeps IsWorking true until it finishes. Each inner exception of
 * a faulted task goes to ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class DelegateDialogSaveCommand : ViewModelCommand<DelegateDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(DelegateDialogModel contextViewModel, object contextView)
        {
            // Removal from the factory happens before the save, whichever branch follows.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            if (contextViewModel.EntityId == null)
            {
                // Under a diagram class node the delegate is stored on the node's Class and
                // queried as ClassNodeDelegateViewModel. Any other parent receives it as a
                // DelegateViewModel.
                if (contextViewModel.ParentViewModel is ClassDiagramClassNodeViewModel)
                {
                    ViewModelService.InsertViewModelAndQueryResult<ClassNodeDelegateViewModel>((contextViewModel.ParentViewModel as ClassDiagramClassNodeViewModel).Class, contextViewModel, "Delegates");
                }
                else
                {
                    ViewModelService.InsertViewModelAndQueryResult<DelegateViewModel>(contextViewModel.ParentViewModel, contextViewModel, "Delegates");
                }
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            // Only reached after a save that did not throw, so a failed save keeps the dialog
            // open.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() => this.Execute((DelegateDialogModel)contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var error in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(error);
                    }
                }
                this.IsWorking = false;
            });
        }
        #endregion
    }
}
