/*
 * Fetches the file behind a review attachment. The file product id is read by reflection from a
 * FileProductId property on the attachment view model, and FileProductService.GetFile receives it
 * together with the context view model and view. BeginExecute runs Execute as a task and keeps
 * IsWorking set while it runs.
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
    [CommandPosition(100)]
    public class ReviewAttachRshipCommandsGetFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var fileProductId = GetFileProductId(contextViewModel);
            if (fileProductId == null)
            {
                return;
            }

            FileProductService.GetFile(fileProductId, contextViewModel, contextView);
        }

        /// <summary>
        /// Returns null when the view model has no public FileProductId property or its value is
        /// not an EntityId; Execute then does nothing.
        /// </summary>
        public EntityId GetFileProductId(ViewModel attachRshipView)
        {
            var fileProductIdProperty = attachRshipView.GetType().GetProperty("FileProductId");
            return fileProductIdProperty?.GetValue(attachRshipView,null) as EntityId;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            // Faults are not rethrown: each inner exception goes to the ErrorProvider, and
            // IsWorking is reset whether or not the task faulted.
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
