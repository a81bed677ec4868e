/*
 * Fetches the file behind a requirement attachment relationship. Execute reads the file product
 * identifier by reflection through GetFileProductId and hands it, with the view model and view, to
 * FileProductService.GetFile. BeginExecute runs Execute on a worker task and keeps IsWorking true
 * while that task runs. Any exceptions from the task are passed to the ErrorProvider.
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
    [CommandContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementAttachRshipViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class RequirementAttachRshipCommandsGetFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public EntityId GetFileProductId(ViewModel attachRshipView)
        {
            
                // The property is looked up by name on the run-time type, so any view model with a
                // public ServerFileProductId property works, and a type without one gives null.
                PropertyInfo prop = attachRshipView.GetType().GetProperty("ServerFileProductId");
                if (prop != null)
                {
                    // The as cast turns a null value or a value of another type into null rather
                    // than throwing.
                    return prop.GetValue(attachRshipView, null) as EntityId;
                }

                return null;
            

        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            EntityId fileProductId = GetFileProductId(contextViewModel);
            // A missing identifier ends the command quietly, and no error is reported.
            if (fileProductId == null)
                return;
            FileProductService.GetFile(fileProductId, contextViewModel, contextView);
        }
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                // Each inner exception of a faulted task is reported on its own, and IsWorking is
                // reset afterwards whether or not the task failed.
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
