/*
 * Saves a reference property dialog and starts a new one. All of the work is done by
 * DialogSaveAndNewService.Execute, and its result is cast to ReferencePropertyDialogModel, which
 * gives null for any other type. Execute ignores the returned dialog. BeginExecute runs Execute on
 * a task, adds each inner exception of a faulted task to ErrorProvider, and always clears
 * IsWorking.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1200), CommandRequiredAccessRight(AccessKind.Write)]
    public class ReferencePropertyDialogSaveAndNewCommand : ViewModelCommand<ReferencePropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ReferencePropertyDialogModel contextViewModel, object contextView)
        {
            SaveDialogAndInitNew(contextViewModel);
        }

        public ReferencePropertyDialogModel SaveDialogAndInitNew(ReferencePropertyDialogModel contextViewModel)
        {
            var result = DialogSaveAndNewService.Execute(contextViewModel) as ReferencePropertyDialogModel;

            return result;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task asyncTask = Task.Factory.StartNew(() => Execute((ReferencePropertyDialogModel)contextViewModel, contextView));

            asyncTask.ContinueWith((Task c) =>
            {
                if (asyncTask.IsFaulted && asyncTask.Exception != null)
                {
                    foreach (Exception inner in asyncTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(inner);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
