/*
 * Saves the import dialog by uploading the chosen local path into the dialog's owner entity, and
 * closes the dialog on success. Execute wraps the owner id in an EntityContextViewModel and
 * releases the dialog view model from the factory. It then calls
 * UploadService.UploadFromFileSystem with the path and the three options first set by the import
 * command's InitDialog. A true result clears IsDirty and closes the view. A false result or an
 * exception leaves the view open, and exceptions are written to OutputProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: ImportDirectoryProductDialogViewSaveCommand

    /// <summary>
    /// ImportDirectoryProductDialogViewSaveCommand 
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [IsSessionContextIndependent]
    [CommandPosition(400)]
    public class ImportDirectoryProductDialogViewSaveCommand : ViewModelCommand<ImportDirectoryProductDialogViewModel>, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ImportDirectoryProductDialogViewModel contextViewModel, object contextView)
        {
            try
            {
                // The upload target is the dialog's OwnerEntityId, not the dialog view model
                // itself.
                var contextContainerViewModel = new EntityContextViewModel();
                contextContainerViewModel.Init((contextViewModel)
                    .OwnerEntityId);
                // The dialog view model leaves the factory before the upload, yet its properties
                // are still read below through the local reference.
                ViewModelFactory
                    .RemoveViewModelInstanceFromFactory(
                        contextViewModel,
                        true);
                // The path list has exactly one entry, contextViewModel.LocalPath. When the upload
                // returns false nothing else happens here, so IsDirty and the open view stay as
                // they were.
                if (UploadService.UploadFromFileSystem(
                    contextContainerViewModel,
                    new List<string>
                        {contextViewModel.LocalPath},
                    contextViewModel.Recursive,
                    contextViewModel.EmptyDirectories,
                    contextViewModel.CreateRootDirectory))
                {
                    (contextViewModel).IsDirty = false;
                    // Cleared before the view closes; when run through BeginExecute, the
                    // continuation clears it again afterwards.
                    IsWorking = false;
                    ViewModelService.ViewService.CloseView(contextView);
                }
            }
            catch (Exception exception)
            {
                // Upload failures are caught here, so they go to OutputProvider and do not fault
                // the task started by BeginExecute.
                OutputProvider.Instance.AddMessage(MessageType.Error,
                    LocalizationService.BuildMessage(
                        "UploadService_UploadFromFileSystem_Failure",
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
            // The cast to ImportDirectoryProductDialogViewModel happens inside the task. A context
            // of another type therefore throws InvalidCastException there, and it is reported
            // through ErrorProvider and not to the caller.
            var execTask = Task.Factory.StartNew(() =>
                Execute((ImportDirectoryProductDialogViewModel)contextViewModel, contextView));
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
