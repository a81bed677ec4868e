/*
 * Saves a functional scope dialog and closes it. Execute first removes the model from the view
 * model factory. It then inserts the model as a new FunctionalScopeViewModel when it has no
 * EntityId, or updates it otherwise. Finally it clears the dirty flag and closes the view.
 * BeginExecute runs the same steps on a background task and reports any exceptions they raise.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FunctionalScopeDialogSaveCommand : ViewModelCommand<FunctionalScopeDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(FunctionalScopeDialogModel contextViewModel, object contextView)
        {
            InsertOrUpdateViewModel(contextViewModel);
            OnSaveFinished(contextViewModel, contextView);
        }

        private void InsertOrUpdateViewModel(FunctionalScopeDialogModel contextViewModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            // A null EntityId selects insertion; any other value selects an update.
            if (contextViewModel.EntityId == null)
                InsertViewModel(contextViewModel);
            else UpdateViewModel(contextViewModel);
        }

        private void InsertViewModel(FunctionalScopeDialogModel contextViewModel)
        {
            ViewModelService.InsertViewModelAndQueryResult<FunctionalScopeViewModel>(contextViewModel, 0);
        }

        private void UpdateViewModel(ViewModel contextViewModel)
        {
            ViewModelService.UpdateViewModel(contextViewModel);
        }

        /// <summary>
        /// If the insert or update throws, this step is skipped, so the view stays open and dirty.
        /// BeginExecute's continuation still clears IsWorking.
        /// </summary>
        private void OnSaveFinished(ViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute((FunctionalScopeDialogModel)contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception t in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(t);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
