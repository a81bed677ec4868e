/*
 * Fetches the file behind a test case attachment relationship. Execute gets the
 * ServerFileProductId by reflection through GetFileProductId and passes it, with the view model
 * and view, to FileProductService.GetFile. BeginExecute wraps Execute in a worker task and holds
 * IsWorking true until the task ends. It reports every exception from a faulted task to the
 * ErrorProvider.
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
	[CommandContext("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseAttachRshipViewModel")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandPosition(100)]
	public class TestCaseAttachRshipCommandsGetFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public EntityId GetFileProductId(ViewModel testCaseAttachRshipView)
        {
            
                // The property is found by name on the run-time type, so this works for any view
                // model that exposes ServerFileProductId, and for any other type it gives null.
                PropertyInfo prop = testCaseAttachRshipView.GetType().GetProperty("ServerFileProductId");
                if (prop != null)
                {
                    // A property value that is null, or that is not an EntityId, becomes null
                    // through the as cast.
                    return prop.GetValue(testCaseAttachRshipView, null) as EntityId;
                }

                return null;
            

        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            EntityId fileProductId = GetFileProductId(contextViewModel);
            // Without an identifier nothing is fetched and no error is raised.
            if (fileProductId == null)
                return;

            FileProductService.GetFile(fileProductId, contextViewModel, contextView);
        }
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs off the calling thread, so the caller returns while the file is still
            // being fetched.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // The continuation runs whether the task faulted or not, so IsWorking is always
                // cleared.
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
