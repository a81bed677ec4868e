/*
 * Provides the commands for attachment-relationship view models. Two commands, get file and open
 * file, read a FileProductId property from the context view model by reflection and pass it to
 * FileProductService. Three commands open a working folder for test case, use case and requirement
 * contexts. The attributes set the access right each command needs, the view model type name it
 * applies to, and its position. The two file commands also run their Execute on a background task
 * through BeginExecute. IsWorking is set before the task starts, and the continuation reports
 * every inner exception to ErrorProvider and then clears IsWorking.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Needs read access and applies only to the view model whose full type name is given in
    /// CommandContext; position 100 orders it among that context's commands.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.MultiReviewAttachmentViewModel")]
    [CommandPosition(100)]
    public class MultiReviewAttachRshipCommandsGetFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var fileProductId = GetFileProductId(contextViewModel);
            // The id is null when the view model has no FileProductId property or its value is not
            // an EntityId; the command then ends quietly without calling the service.
            if (fileProductId == null)
            {
                return;
            }

            FileProductService.GetFile(fileProductId, contextViewModel, contextView);
        }

        public EntityId GetFileProductId(ViewModel attachRshipView)
        {
            // The property is looked up on the runtime type, so any view model that exposes
            // FileProductId works; "as EntityId" yields null for a value of any other type.
            var propInfo = attachRshipView.GetType().GetProperty("FileProductId");
            if (propInfo != null)
            {
                return propInfo.GetValue(attachRshipView, null) as EntityId;
            }
            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a task and nothing waits for it, so BeginExecute returns at once.
            Task task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            // The continuation runs whether the task succeeds or faults; a fault arrives as an
            // AggregateException, so each inner exception is reported on its own.
            task.ContinueWith(_ => 
                                 {
                                     if (task.IsFaulted && task.Exception != null)
                                     {
                                         foreach (var exception in task.Exception.InnerExceptions)
                                         {
                                             ErrorProvider.Instance.AddError(exception);
                                         }
                                     }
                                     // IsWorking is cleared only here, so it stays true for the
                                     // whole run, failure included.
                                     IsWorking = false;
                                 });         
        }
    }
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.MultiReviewAttachmentViewModel")]
    [CommandPosition(200)]
    public class MultiReviewAttachRshipCommandsOpenFileCommand : ViewModelCommand<ViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var fileProductId = GetFileProductId(contextViewModel);
            if (fileProductId == null)
            {
                return;
            }
            FileProductService.OpenFile(fileProductId);
        }

        /// <summary>
        /// The same reflection lookup as in the get-file command, kept private here.
        /// </summary>
        private EntityId GetFileProductId(ViewModel attachRshipView)
        {
            var propInfo = attachRshipView.GetType().GetProperty("FileProductId");
            if (propInfo != null)
            {
                return propInfo.GetValue(attachRshipView, null) as EntityId;
            }
            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Same background pattern as the get-file command: errors go to ErrorProvider and
            // IsWorking is reset in the continuation.
            Task task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(_ => 
                                  {
                                      if (task.IsFaulted && task.Exception != null)
                                      {
                                          foreach (var exception in task.Exception.InnerExceptions)
                                          {
                                              ErrorProvider.Instance.AddError(exception);
                                          }
                                      }
                                      IsWorking = false;
                                  });            
        }
    }
    [CommandRequiredAccessRight(AccessKind.Read)]    
    [CommandContext("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseAttachRshipViewModel")]
    [CommandPosition(300)]
    [IsSessionContextIndependent]
    public class TestCaseAttachRshipCommandsOpenWorkingFolderCommand: ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The id comes from FileProductService.GetFileProductId instead of a local lookup, and
            // it is not checked for null before OpenWorkingFolder gets it.
            FileProductService.OpenWorkingFolder(FileProductService.GetFileProductId(contextViewModel));
        }
    }
    
    [CommandRequiredAccessRight(AccessKind.Read)]    
    [CommandContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseAttachRshipViewModel")]
    [CommandPosition(300)]
    [IsSessionContextIndependent]
    public class UseCaseAttachRshipCommandsOpenWorkingFolderCommand: ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Same as the test case variant, bound to the use case attachment view model.
            FileProductService.OpenWorkingFolder(FileProductService.GetFileProductId(contextViewModel));
        }
    }
    
    [CommandRequiredAccessRight(AccessKind.Read)]    
    [CommandContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementAttachRshipViewModel")]
    [CommandPosition(300)]
    [IsSessionContextIndependent]
    public class RequirementAttachRshipCommandsOpenWorkingFolderCommand: ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Same as the test case variant, bound to the requirement attachment view model.
            FileProductService.OpenWorkingFolder(FileProductService.GetFileProductId(contextViewModel));
        }
    }
}
