/*
 * Starts an import of file-system content under a DirectoryProduct by showing a dialog prepared
 * with default options. Execute calls InitDialog and shows the result modally. The upload itself
 * happens in ImportDirectoryProductDialogViewSaveCommand, which works on this dialog's view model
 * and reads the three options set here. BeginExecute runs Execute as a task, keeps IsWorking
 * raised for its duration and passes failures to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: DirectoryProductCommandsImportDirectoryProductCommand

    /// <summary>
    /// DirectoryProductCommandsImportDirectoryProductCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command für den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(DirectoryProduct))]
    [CommandCreatingTypes(typeof(DirectoryProduct))]
    [CommandPosition(900)]
    public class DirectoryProductCommandsImportDirectoryProductCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var newViewModel = InitDialog();

            // The ShowDialog result is not used; this command does nothing further after the
            // dialog closes.
            ViewModelService.ViewService.ShowDialog(newViewModel, contextView);
        }

        /// <summary>
        /// Returns an instance of ImportDirectoryProductDialogViewModel containing default values
        /// </summary>
        /// <returns>Instance of ImportDirectoryProductDialogViewModel</returns>
        public ImportDirectoryProductDialogViewModel InitDialog()
        {
            // The dialog view model is bound to DevianceContextEntityId, not to contextViewModel.
            // InitDialog takes no arguments, so it can also be called apart from Execute.
            var newViewModel = ViewModelService.InitViewModel<ImportDirectoryProductDialogViewModel>(DevianceContextEntityId);
            // Defaults are Recursive on, EmptyDirectories off and CreateRootDirectory on. The save
            // command passes these three values, as left in the dialog, straight to
            // UploadService.UploadFromFileSystem.
            newViewModel.Recursive = true;
            newViewModel.EmptyDirectories = false;
            newViewModel.CreateRootDirectory = true;
            return newViewModel;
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
            // The continuation clears IsWorking after success as well as after a fault.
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
