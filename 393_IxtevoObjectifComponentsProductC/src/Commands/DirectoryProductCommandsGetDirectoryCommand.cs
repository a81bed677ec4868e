/*
 * Offers a read-only action on a DirectoryProduct that hands the work to
 * DirectoryProductService.GetDirectory. A separate helper collects the directory into a temporary
 * file through DownloadService. BeginExecute follows the same path as Execute and only adds the
 * IsWorking flag and ErrorProvider reporting around it. There is no CanExecute override, and the
 * attribute declares Read as the required access right.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: DirectoryProductCommandsGetDirectoryCommand

    /// <summary>
    /// DirectoryProductCommandsGetDirectoryCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command für den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct.<br />
    /// Dieser Command verwendet in seinem Ausführungsablauf die Klasse DirectoryProductService.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(DirectoryProduct))]
    [CommandPosition(800)]
    public class DirectoryProductCommandsGetDirectoryCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {   
            // Both trailing flags are passed as false. The entity comes from
            // DevianceContextEntityId, while the context view model and view are forwarded
            // unchanged.
            DirectoryProductService.GetDirectory(DevianceContextEntityId, contextViewModel,contextView, false, false);
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs inside the task, so its exceptions surface through the continuation and
            // not to the caller of BeginExecute.
            var execTask = Task.Factory.StartNew(() =>
                Execute(contextViewModel, contextView));
            execTask.ContinueWith((Task task) =>
            {
                if (execTask.IsFaulted && (execTask.Exception != null))
                {
                    foreach (var ex in execTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false; 
            });
        }


        /// <summary>
        /// Collect Directory to a temporary file
        /// </summary>
        /// <returns>FileInfoViewModel containing the file</returns>
        public FileInfoViewModel CollectDirectoryToTempFile(ViewModel contextViewModel)
        {
         // Unlike Execute, this uses contextViewModel.EntityId, so contextViewModel must not be
         // null. Execute does not call this method.
         return DownloadService.CollectDirectoryToTempFile(contextViewModel.EntityId);
        }
    }
}
