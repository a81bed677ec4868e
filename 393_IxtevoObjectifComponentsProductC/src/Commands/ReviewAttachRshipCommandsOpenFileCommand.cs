/*
 * Opens the file behind a review attachment. Execute reads the FileProductId property of the
 * attachment view model by reflection and passes only the id to FileProductService.OpenFile,
 * without the view model or view. BeginExecute wraps Execute in a task and keeps IsWorking true
 * until that task finishes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Threading.Tasks;
using System.Reflection;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ReviewAttachmentViewModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(200)]
    public class ReviewAttachRshipCommandsOpenFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var fileProductId = GetFileProductId(contextViewModel);
            if (fileProductId == null)
            {
                return;
            }
            FileProductService.OpenFile(fileProductId);
        }

        /// <summary>
        /// Only a public property named FileProductId that holds an EntityId yields an id. A
        /// missing property or another value type gives null, and the command stops.
        /// </summary>
        private EntityId GetFileProductId(ViewModel attachRshipView)
        {
            var fileProductIdProperty = attachRshipView.GetType().GetProperty("FileProductId");
            return fileProductIdProperty?.GetValue(attachRshipView, null) as EntityId;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            // The continuation logs every inner exception of a faulted task to the ErrorProvider
            // instead of rethrowing, then clears IsWorking in all cases.
            task.ContinueWith((Task taskInfo) =>
            {
                if (task.IsFaulted)
                {
                    if (task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                }

                IsWorking = false;
            });
        }
    }
}
