/*
 * Checks out a FileProduct, downloads it and opens the local copy, inside a read-write product
 * conversation. There is no dialog: CheckOutService is given no path and returns the local one.
 * When the run is not aborted, the file is opened, the conversation is committed and the element
 * is recorded as opened in the access history. An aborted run or any exception rolls the
 * conversation back. BeginExecute runs Execute as a task with IsWorking set around it.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: FileProductCommandsEditFileCommand

    /// <summary>
    /// FileProductCommandsEditFileCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command für den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(FileProduct))]
    [CommandPosition(1100)]
    public class FileProductCommandsEditFileCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Kept outside the try so the catch can roll back a conversation that was started
            // before the failure.
            ConversationData data = null;
            try
            {
                data = ProductConversationService.StartProductConversation(
                    ConversationMode.ReadWrite);
                bool operationAborted;
                // This overload takes no path and returns the local path of the downloaded file.
                var localPath = CheckOutService.CheckOutAndDownloadFile(DevianceContextEntityId, 
                    data, out operationAborted);
                if(!operationAborted)
                {
                    // The active project is read only for CheckInOfficeDocumentsOnDocumentClose. A
                    // null result or a project of another type takes the plain ShellExecute
                    // branch.
                    var activeProject = CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() as WorkspaceComponent.WorkspaceViewModels.ProjectViewModel;
                    // A null or empty path skips opening, but the conversation is still committed
                    // and the access history updated.
                    if (!string.IsNullOrEmpty(localPath))
                    {
                        if (
                            activeProject != null && activeProject.CheckInOfficeDocumentsOnDocumentClose)
                        {
                            // If OpenFileWithExitEvent returns false, the file is still opened,
                            // through ShellExecute.
                            if (!CheckOutService.OpenFileWithExitEvent(localPath, DevianceContextEntityId)) 
                            {
                                CoreComponent.CoreViewServices.WpfViewService.ApplicationService.ShellExecute(localPath);
                            }
                        }
                        else
                        {
                            CoreComponent.CoreViewServices.WpfViewService.ApplicationService.ShellExecute(localPath);
                        }
                    }
                    // Commit comes after opening. An exception from opening the file therefore
                    // reaches the catch and rolls the conversation back instead.
                    ProductConversationService.CommitProductConversation(data);

                    // A SimpleElementViewModel initialised with DevianceContextEntityId represents
                    // the element in the history entry of type Opened.
                    var elementViewModel = new SimpleElementViewModel();
                    elementViewModel.Init(DevianceContextEntityId);
                    ViewModelService.AddViewModelsToElementAccessHistory(
                        TypeOfElementAccess.Opened,
                        new ViewModel[] { elementViewModel });
                }
                else
                {
                    ProductConversationService.RollbackProductConversation(data);
                }
            }
            catch (Exception exception)
            {
                // data is null only if starting the conversation itself threw. In that case there
                // is nothing to roll back and only the message is written.
                if (data != null)
                {
                    ProductConversationService.RollbackProductConversation(data);
                }
                // Uses the same localised message key as the check-out command, filled with the
                // exception message.
                OutputProvider.Instance.AddMessage(MessageType.Error,
                    LocalizationService.BuildMessage(
                        "CheckOutService_CheckOutAndDownloadFile_Failure",
                        exception.Message));
            }
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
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
    }
}
