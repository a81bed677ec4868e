/*
 * Saves a method dialog and closes its view. Execute inserts the model when it has no entity id
 * and updates it otherwise, then clears its dirty flag. BeginExecute runs Execute on a background
 * task, setting IsWorking first. Its continuation clears IsWorking and reports every inner
 * exception of a faulted task to ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class MethodDialogSaveCommand : ViewModelCommand<MethodDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(MethodDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            // A null EntityId marks a new method, which is inserted with the result queried as
            // SystemClassViewModel; an existing one is updated in place.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<SystemClassViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            // A thrown save skips this line, so the dialog stays open after a failure.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() => this.Execute((MethodDialogModel)contextViewModel, contextView));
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
