/*
 * Fetches the file behind a use case attachment relationship. Execute reads the
 * ServerFileProductId by reflection through GetFileProductId and passes it, with the view model
 * and view, to FileProductService.GetFile. BeginExecute starts Execute on a worker task and holds
 * IsWorking true until that task ends. Exceptions from a faulted task go to the ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseAttachRshipViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class UseCaseAttachRshipCommandsGetFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public EntityId GetFileProductId(ViewModel testCaseAttachRshipView)
        {

            // The property is found by name at run time, so any view model exposing
            // ServerFileProductId is accepted, and one without it gives null.
            PropertyInfo prop = testCaseAttachRshipView.GetType().GetProperty("ServerFileProductId");
            if (prop != null)
            {
                // The as cast gives null for a null value or for a value that is not an EntityId.
                return prop.GetValue(testCaseAttachRshipView, null) as EntityId;
            }

            return null;


        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            EntityId fileProductId = GetFileProductId(contextViewModel);
            // No identifier means no fetch and no reported error.
            if (fileProductId == null)
                return;

            FileProductService.GetFile(fileProductId, contextViewModel, contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The work leaves the calling thread, so BeginExecute returns before the file has been
            // fetched.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // Each inner exception is reported, and IsWorking is cleared on both success and
                // failure.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
