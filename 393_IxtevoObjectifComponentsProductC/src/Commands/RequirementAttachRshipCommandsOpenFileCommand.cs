/*
 * Opens the file attached to a requirement relationship view model through FileProductService. The
 * work can run on a background task through BeginExecute.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementAttachRshipViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementAttachRshipCommandsOpenFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            EntityId fileId = FileProductService.GetFileProductId(contextViewModel);
            // When no file product id can be found for the view model, the command does nothing
            // and reports nothing.
            if (fileId == null)
            {
                return;
            }

            FileProductService.OpenFile(fileId);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts and cleared in the continuation, so it spans
            // the whole background run; BeginExecute itself returns without waiting.
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
            {
                Execute(contextViewModel, contextView);
            });

            task.ContinueWith(t =>
            {
                // Every inner exception of a faulted task is passed to ErrorProvider, because
                // nothing else observes the task's failure.
                if (task.IsFaulted && (task.Exception != null))
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                // Reset after any outcome, fault or success, so the command never stays marked as
                // working.
                IsWorking = false;
            });
        }
    }
}
