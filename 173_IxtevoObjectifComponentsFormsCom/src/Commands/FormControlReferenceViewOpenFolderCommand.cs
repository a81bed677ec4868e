/*
 * Opens a referenced directory product's folder in the shell, downloading its content first when
 * needed. Execute resolves the target as the open-file command does and takes the current user's
 * working folder path from GetDirectoryProductViewModel with environment variables expanded.
 * Revision targets always download into a new temporary folder, and a missing folder is created
 * and then filled. The download dialog view model is removed from the factory afterwards, even
 * when the download throws. The folder is opened only when no download was needed or the download
 * succeeded.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    using System;
    using System.IO;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// A command that opens the folder of the product.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FormControlReferenceViewOpenFolderCommand : ViewModelCommand<FormControlReferenceViewModel>
    {
        #region methods
        /// <inheritdoc/>
        public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
            {
                return;
            }

            QueryRelationshipTargetViewModel targetViewModel = FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel);

            // CanExecute also returns false for a null target, so targetViewModel and its
            // TargetEntityId are non-null below.
            if (!this.CanExecute(targetViewModel))
            {
                return;
            }

            EntityId targetEntityId = targetViewModel.TargetEntityId;
            GetDirectoryProductViewModel getDirectoryProductViewModel = ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(targetEntityId);
            // Environment variables in the stored path are expanded to real values before the path
            // is checked on disk.
            string localDirectoryPath = Environment.ExpandEnvironmentVariables(getDirectoryProductViewModel.CurrentUserWorkingFolderPath);

            bool needToDownload = false;

            // A revision gets a fresh folder under the temp path, named by a GUID in "N" format
            // (32 digits, no hyphens), so each open downloads a separate copy instead of using the
            // working folder.
            if (targetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision")
            {
                needToDownload = true;
                localDirectoryPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            }

            // Any folder missing on disk, including the new temp folder, is created and flagged
            // for download. An existing working folder is opened as it is, with no download.
            if (!Directory.Exists(localDirectoryPath))
            {
                needToDownload = true;
                Directory.CreateDirectory(localDirectoryPath);
            }

            if (needToDownload)
            {
                GetDirectoryProductDialogViewModel downloadDialog = null;

                try
                {
                    downloadDialog = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(targetEntityId, 1);
                    downloadDialog.LocalPath = localDirectoryPath;
                    downloadDialog.Recursive = true;

                    // When TryDownloadDirectory returns false, the folder stays created but is not
                    // opened.
                    if (DownloadService.TryDownloadDirectory(downloadDialog))
                    {
                        ApplicationService.ShellExecute(localDirectoryPath, string.Empty, true);
                    }
                }
                finally
                {
                    // The dialog view model is removed from the factory even when querying it or
                    // downloading throws. It is still null only if the query itself failed.
                    if (downloadDialog != null)
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(downloadDialog, true);
                    }
                }
            }
            else
            {
                ApplicationService.ShellExecute(localDirectoryPath, string.Empty, true);
            }
        }

        /// <inheritdoc/>
        public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            return this.CanExecute(FormControlPropertyHelper.GetQueryRelationshipTargetViewModel(contextViewModel));
        }

        /// <summary>
        /// Check whether this command can be executed for given relationship target.
        /// </summary>
        /// <param name="relationshipTarget">The relationship target contining the directory product.</param>
        /// <returns>True if this command can be executed.</returns>
        public bool CanExecute(QueryRelationshipTargetViewModel relationshipTarget)
        {
            if (relationshipTarget == null || relationshipTarget.TargetEntityId == null)
            {
                return false;
            }

            var deletedRevisionStub = relationshipTarget.TargetEntityId as RevisionEntityId;

            if (deletedRevisionStub != null && deletedRevisionStub.IsDeletedRevisionStub)
            {
                return false;
            }

            // Accepts only directory product and directory product revision ids. The revision type
            // is the one Execute downloads into a temp folder.
            return
                relationshipTarget.TargetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" ||
                relationshipTarget.TargetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision";
        }

        /// <summary>
        /// Collect all content of directory product to one temp file.
        /// </summary>
        /// <param name="devianceEntityId">Directory product entity ID.</param>
        /// <returns>Returns the file info.</returns>
        public FileInfoViewModel CollectDirectoryToTempFile(EntityId devianceEntityId)
        {
            return DownloadService.CollectDirectoryToTempFile(devianceEntityId);
        }
        #endregion
    }
}
