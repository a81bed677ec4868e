namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
    using System.IO;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Represents an extension for <see cref="DirectoryProductPackageElementModel"/> and <see cref="DirectoryProductViewModel" /> file drops.
    /// </summary>
    public class DirectoryDroppable : BaseFileDroppable<ViewModel>
    {
        /// <summary>
        /// Returns true if the file or directory can be dropped on the given target view model, otherwise false.
        /// </summary>
        public override bool IsDroppableOn(ViewModel targetViewModel, string fileOrDirectory)
        {
            // File.GetAttributes throws for a path that no longer exists; the exception is not
            // caught here.
            var attributes = File.GetAttributes(fileOrDirectory);
            // Plain files are never droppable through this extension, only folders.
            if ((attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                var result = false;
                if (targetViewModel is SystemPackageViewModel || targetViewModel is OrgPackageViewModel || targetViewModel is DirectoryProductViewModel || targetViewModel is ProductHierarchyViewModel || targetViewModel is OrganizationProductHierarchyViewModel || targetViewModel is DirectoryProductTreeViewModel)
                {
                    // A folder needs the right to create directory products; other targets return
                    // false.
                    result = DragDropElementExtensions.HasFunctionScopeRightToCreateDirectoryProduct();
                }

                return result;
            }

            return false;
        }
    }
}
