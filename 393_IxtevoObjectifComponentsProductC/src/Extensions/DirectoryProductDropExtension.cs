namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Services;

    /// <summary>
    /// Represents an extension for <see cref="DirectoryProductPackageElementModel"/>, <see cref="DirectoryProductViewModel"/>, <see cref="PackageViewModels"/> and <see cref="ProductHierarchyViewModel"/> file drops.
    /// </summary>
    public class DirectoryProductDropExtension : FileDropExtension<ViewModel>
    {
        /// <summary>
        /// Runs once before the first use of this type, so the upload service is initialised before
        /// any drop.
        /// </summary>
        static DirectoryProductDropExtension()
        {
            UploadService.Init();
        }

        /// <summary>
        /// Returns the priority of the extension.
        /// </summary>
        public override int Priority => 1;

        /// <summary>
        /// Returns true if the extension can drop to the given target <see cref="ViewModel"/>, otherwise false.
        /// </summary>
        /// <param name="targetViewModel">The target <see cref="ViewModel"/>.</param>
        public override bool CanDropOn(ViewModel targetViewModel)
        {
            // This target list matches the one in DirectoryDroppable; both must be kept in step.
            return targetViewModel is SystemPackageViewModel ||
                targetViewModel is OrgPackageViewModel ||
                targetViewModel is DirectoryProductViewModel ||
                targetViewModel is ProductHierarchyViewModel ||
                targetViewModel is OrganizationProductHierarchyViewModel ||
                targetViewModel is DirectoryProductTreeViewModel;
        }

        /// <summary>
        /// Start a thread for importing files on the background.
        /// </summary>
        /// <param name="targetViewModel">The target view model.</param>
        /// <param name="remainingDragFiles">The given drag files.</param>
        public override void DropOn(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
        {
            if (!CanDropOn(targetViewModel))
            {
                return;
            }

            // A copy is taken because the ref list is cleared below while the background task
            // still reads the files.
            var dragFiles = remainingDragFiles.ToList();
            var fileproductNames = UploadService.GetFileProductNames(dragFiles);

            var importDialog = UploadService.CreateImportFileProductsDialogView(targetViewModel, fileproductNames, true);
            importDialog.TargetId = targetViewModel.EntityId;
            var viewService = ViewModelService.ViewService;

            // A cancelled import dialog consumes all dragged files, so no later extension handles
            // them.
            if (!viewService.ShowDialog(importDialog, null))
            {
                remainingDragFiles.Clear();
                return;
            }

            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // True only for a mixed drop of both folders and files; each path's
                        // attributes are read, so a path that vanished throws into the catch.
                        var containsDirectory = dragFiles.Any(file => File.GetAttributes(file).HasFlag(FileAttributes.Directory)) && dragFiles.Any(file => !File.GetAttributes(file).HasFlag(FileAttributes.Directory));
                        // The directory flag is set when every item is a folder or the drop is
                        // mixed; a files-only drop passes false.
                        UploadService.UploadFromFileSystem(targetViewModel, new List<string>(dragFiles), true, true, dragFiles.All(Directory.Exists) || containsDirectory, importDialog);
                    }
                    catch (System.Exception exception)
                    {
                        OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("UploadService_UploadFromFileSystem_Failure", exception.Message));
                    }
                });

            // Clearing the list marks every file as handled by this extension, even though the
            // upload is still running.
            remainingDragFiles.Clear();
        }
    }
}
