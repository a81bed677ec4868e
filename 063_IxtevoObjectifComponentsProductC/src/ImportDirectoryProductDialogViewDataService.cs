using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    /// <summary>
    /// Fills the import directory dialog for any source object; only a directory source or a
    /// directory or package parent gives a working folder.
    /// </summary>
    public class ImportDirectoryProductDialogViewDataService : EntityViewDataServiceBase<ImportDirectoryProductDialogViewData, object>
    {

		# region EntityViewDataServiceBase implementation

        /// <summary>
        /// Copies the specified source entity into the view data.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="resultViewData">The view data being built.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The (possibly null) input entity.</param>
        /// <param name="entityType">The type of entity that is copied into the view data, or if source entity is null, the entity type requested by the client.</param>
        /// <param name="depth">Depth in the entity structure, controls how much that will be loaded.</param>
        /// <param name="filter">The optional filter used to filter the requested data.</param>
        /// <remarks>
        /// CopyFromEntity() is called after the entity instance has been retrieved from the database.
        /// </remarks>
        protected override void CopyFromEntity(RiaSession session, ImportDirectoryProductDialogViewData resultViewData, 
            object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);

            // Cast assumes the session info is always this type; a different type throws here.
            var projectUser = EntityService.QueryEntity<ProjectUser>(session, ((ObjectifSessionInfo)session.SessionInfo).ProjectUserEntityId);
            
            // Any non-directory source is handled like a new item below.
            DirectoryProduct directoryProduct = sourceEntity as DirectoryProduct;

            // For a new item the owner id is taken from the parent.
            if (directoryProduct == null &&
                parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (directoryProduct != null)
            {
                bool exists;
                resultViewData.CurrentUserWorkingFolderPath = directoryProduct.GetUserWorkingFolderPath(databaseUser, out exists);
                // For an existing directory the owner id is the directory itself, overriding
                // nothing set above since that branch only runs when the directory is null.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, directoryProduct);
            } 
            else if (parentEntity != null && parentEntity is DirectoryProduct && projectUser != null)
            {
                // project user exists and this is a newly created directory
                var parent = (DirectoryProduct) parentEntity;
                // A new item under a directory starts in the parent's default working folder for
                // the user.
                resultViewData.CurrentUserWorkingFolderPath = parent.GetUserDefaultWorkingFolderPath(databaseUser);
            }
            else if (parentEntity != null && parentEntity is IPackage && projectUser != null && projectUser.RootPath != null)
            {
                // project user exists and this is a newly created package
                var parent = (IPackage) parentEntity;
                // The package path is joined under the user's project root; a null root falls
                // through to an empty path.
                resultViewData.CurrentUserWorkingFolderPath = Path.Combine(projectUser.RootPath, parent.GetPath(true));
            }
            else
            {
                // Empty rather than null when no folder can be derived.
                resultViewData.CurrentUserWorkingFolderPath = string.Empty;
            }
        }
        # endregion

    }
}
