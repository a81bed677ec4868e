/*
 * Opens the file behind a test case attachment relationship. Execute resolves the
 * ServerFileProductId by reflection and passes only that identifier to
 * FileProductService.OpenFile, without the view model or view. BeginExecute runs Execute on a
 * worker task and sets IsWorking for that time. A continuation sends each exception to the
 * ErrorProvider and then clears IsWorking.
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
	[CommandPosition(200)]
	public class TestCaseAttachRshipCommandsOpenFileCommand: ViewModelCommand<ViewModel>, IAsyncViewModelCommand
	{

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            EntityId fileProductId = GetFileProductId(contextViewModel);
            // When no identifier can be found the command does nothing and reports nothing.
            if (fileProductId == null)
                return;

            FileProductService.OpenFile(fileProductId);
        }

        private EntityId GetFileProductId(ViewModel testCaseAttachRshipView)
        {
            // The lookup is by property name on the run-time type, so a view model without
            // ServerFileProductId makes the helper return null.
            PropertyInfo prop = testCaseAttachRshipView.GetType().GetProperty("ServerFileProductId");
            if (prop != null)
            {
                // A null property value, or one of a type other than EntityId, also becomes null
                // here.
                return prop.GetValue(testCaseAttachRshipView, null) as EntityId;
            }

            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // Each inner exception is reported separately, and the reset that follows runs on
                // success as well as failure.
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
