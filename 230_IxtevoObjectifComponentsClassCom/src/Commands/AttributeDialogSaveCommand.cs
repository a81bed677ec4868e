/*
 * Saves an attribute dialog and closes its view. Execute runs directly, or on a background task
 * that BeginExecute starts. Execute inserts the model when it has no entity id yet and updates it
 * otherwise, then clears the dirty flag. BeginExecute sets IsWorking before it starts the task. A
 * continuation clears IsWorking again and passes every inner exception of a faulted task to
 * ErrorProvider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    public class AttributeDialogSaveCommand : ViewModelCommand<AttributeDialogModel>, IAsyncViewModelCommand
    {
        #region public Methods

        public override void Execute(AttributeDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            // A null EntityId marks a model that has not been stored yet, so it is inserted and
            // the result queried as SystemClassViewModel; otherwise the stored entity is updated.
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
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var task = Task.Factory.StartNew(() => this.Execute((AttributeDialogModel)contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                // If the insert or update throws, CloseView is never reached, so the dialog stays
                // open while its errors are reported.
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
