/*
 * Runs a Task Configuration on demand through the task manager service's "ExecuteTaskOnDemand"
 * operation via the ExecuteCmd base and afterwards refreshes only that configuration's own view
 * model. BeginExecute wraps the same base run in a background task. It adds localized start and
 * finish messages, a wait cursor and the IsWorking flag, and it sends failures to ErrorProvider.
 */
#nullable enable

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class ObjectifTaskConfigurationViewExecuteCommand : ExecuteCmd<ObjectifTaskConfigurationViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";
        protected override string OperationId => "ExecuteTaskOnDemand";

        protected override List<ViewModel> GetViewModelsToRefresh(ObjectifTaskConfigurationViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ObjectifTaskConfigurationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ObjectifTaskConfigurationViewModel contextViewModel, object? contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            // Any other context type is ignored silently: no message is shown, no cursor changes
            // and nothing runs.
            if (contextViewModel is not ObjectifTaskConfigurationViewModel model)
            {
                return;
            }

            OutputProvider.Instance.AddMessage(MessageType.Info, string.Format(LocalizationService.Localize("ObjectifTaskConfigurationViewExecuteCommand_Start"), model.Name));
            IsWorking = true;
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ObjectifTaskConfigurationViewModel));
            // The lambda calls base.Execute directly; because the override also only calls the
            // base, the behaviour is the same.
            var beginExecute = Task.Factory.StartNew(() => { base.Execute(model, contextView); });
            // FromCurrentSynchronizationContext needs a current synchronization context when
            // BeginExecute runs. The continuation is posted to that context, so the messages and
            // cursor reset happen there.
            beginExecute.ContinueWith((c) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                else
                {
                    // The finish message appears only after a successful run; a failed run reports
                    // its exceptions instead.
                    OutputProvider.Instance.AddMessage(MessageType.Info, string.Format(LocalizationService.Localize("ObjectifTaskConfigurationViewExecuteCommand_Finish"), model.Name));
                }
                // The flag and the cursor override are reset after both outcomes.
                IsWorking = false;
                ViewModelService.CursorService.ResetOverrideCursor();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
