/*
 * Resolves the entity that a form control's "Property" relationship points to and opens it in
 * Visual Studio Code. GetTargetEntityId does the resolution and is shared by CanExecute and
 * Execute. Execute hands file products straight to FileProductService. Any other target is treated
 * as a directory product: it picks a working folder, downloads the directory into it recursively,
 * opens the folder only if the download succeeds, and always removes the queried dialog view model
 * from the factory afterwards.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, navigating to an associated (product) file or directory related to the specified file referencing form control.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1000)]
    [IsSessionContextIndependent]
    public class FormControlReferenceViewOpenWithVisualStudioCodeCommand : ViewModelCommand<FormControlReferenceViewModel>
    {
        /// <summary>
        /// Opens a file with Visual Studio Code or the folder where the file is contained.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
        {
            // The same resolution gates CanExecute, which returns false when no target entity is
            // found.
            EntityId targetEntityId = GetTargetEntityId(contextViewModel);
            string workingFolderPath = String.Empty;
            // Type ids are compared as exact strings; both the file entity type and its revision
            // type take the file path, and every other type is handled as a directory.
            if (targetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct" ||
                 targetEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision")
            {
                // Files return here, so no working folder is prepared or created for them.
                FileProductService.OpenFileWithVisualStudioCode(targetEntityId, true);
                return;
            }

            GetDirectoryProductViewModel dirInfo = ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(targetEntityId);
            // Environment variables in the configured folder are expanded, e.g. %TEMP%\work
            // becomes the full temp path; a null setting becomes empty so it reaches the fallback
            // below.
            workingFolderPath = System.Environment.ExpandEnvironmentVariables(dirInfo.CurrentUserWorkingFolderPath ?? string.Empty);
            if(string.IsNullOrWhiteSpace(workingFolderPath))
            {
                // The fallback is a new folder under the temp path, named by a GUID in "N" format
                // (32 hex digits, no hyphens), so each such call gets a distinct folder.
                workingFolderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            }

            // The folder is created before the download so it has an existing target.
            if (!Directory.Exists(workingFolderPath))
            {
                Directory.CreateDirectory(workingFolderPath);
            }

            GetDirectoryProductDialogViewModel getDirectoryProductDialogViewModel = null;
            try
            {
                getDirectoryProductDialogViewModel = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(targetEntityId, 1);
                getDirectoryProductDialogViewModel.LocalPath = workingFolderPath;
                getDirectoryProductDialogViewModel.Recursive = true;
                // Visual Studio Code is opened only when the download reports success; on failure
                // nothing is opened and the folder created above stays in place.
                if (DownloadService.TryDownloadDirectory(getDirectoryProductDialogViewModel))
                {
                    ShellExecuteService.ShellExecuteOpenWithVSCode(ShellExecuteService.CreatePathWithDoubleQuotes(workingFolderPath));
                }               
            }
            finally
            {
                // The variable is still null if the query itself threw, so only an instance that
                // was actually obtained is removed; removal also runs when the download throws.
                if (getDirectoryProductDialogViewModel != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(getDirectoryProductDialogViewModel, true);
                }
            }                                    
        }

        /// <summary>
        /// Determines whether the command can be executed in its current state and in the specified context.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
        {
            EntityId targetEntityId = this.GetTargetEntityId(contextViewModel);
            if (targetEntityId == null)
            {
                return false;
            }

            // Only revision ids carry the deleted-stub flag; a plain entity id passes straight
            // through to true.
            RevisionEntityId targetRevisionEntityId = targetEntityId as RevisionEntityId;
            if (targetRevisionEntityId != null)
            {
                if (targetRevisionEntityId.IsDeletedRevisionStub)
                {
                    return false;
                }
            }

            return true;
        }

        private EntityId GetTargetEntityId(FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return null;
            }

            QueryRelationshipPropertyViewModel queryElementPropertyQueryRelationship =
                contextViewModel.Properties["Property"].Value as QueryRelationshipPropertyViewModel;

            if (queryElementPropertyQueryRelationship == null)
            {
                return null;
            }

            // ContextIsSource decides which end of the relationship is the target: Targets when
            // the context is the source, otherwise Sources. SingleOrDefault gives null for an
            // empty side and throws when that side holds more than one entry.
            QueryRelationshipTargetViewModel targetEntityQueryRelationshipTarget =
                queryElementPropertyQueryRelationship.ContextIsSource
                ? queryElementPropertyQueryRelationship.Targets.SingleOrDefault()
                : queryElementPropertyQueryRelationship.Sources.SingleOrDefault();

            if (targetEntityQueryRelationshipTarget != null)
            {
                return targetEntityQueryRelationshipTarget.TargetEntityId;
            }

            return null;
        }
    }
}
