/*
 * Saves a signal property dialog and prepares a new one through DialogSaveAndNewService. Execute
 * discards the returned dialog, while SaveDialogAndInitNew hands it back to callers that need it.
 * BeginExecute runs Execute on a background task, keeps IsWorking set while it runs, and reports
 * each exception of a failed task to the error provider.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SignalPropertyDialogSaveAndNewCommand : ViewModelCommand<SignalPropertyDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(SignalPropertyDialogModel contextViewModel, object contextView)
        {
            this.SaveDialogAndInitNew(contextViewModel);
        }

        public SignalPropertyDialogModel SaveDialogAndInitNew(SignalPropertyDialogModel contextViewModel)
        {
            // The as cast yields null if the service returns anything other than a
            // SignalPropertyDialogModel.
            var result = DialogSaveAndNewService.Execute<SignalPropertyDialogModel>(contextViewModel) as SignalPropertyDialogModel;
            return result;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
                {
                    Execute((SignalPropertyDialogModel)contextViewModel, contextView);
                });
            // Execute never clears IsWorking itself, so this continuation is what resets it, on
            // success and on failure alike.
            task.ContinueWith(c =>
                {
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
