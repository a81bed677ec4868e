using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    /// <summary>
    /// Serves the file dialog for both live file entities and their revisions; live entities also
    /// carry per-user working folder and check-out state, revisions do not.
    /// </summary>
    public class GetFileProductViewDataService : EntityAndRevisionViewDataServiceBase<GetFileProductViewData, FileProduct, FileProductRevision>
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

        protected override void CopyFromEntity(RiaSession session, GetFileProductViewData resultViewData,
			object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child depth never goes below zero, so a depth of 0 still passes 0 to nested queries
			// rather than -1.
			int childDepth = Math.Max(0, depth - 1);

            // Stays null in this method, so the nested import dialog view below is never queried
            // from here.
            FileProduct importFileProductsDialogView = null;

            // Per-user fields are filled only for an existing entity; a new item built from a
            // parent leaves them at their defaults.
            if (sourceEntity != null)
            {
                var databaseUser = SessionExtension.GetDatabaseUser(session);
                bool exists;
                // The exists flag is returned by the call but not used; the path is copied whether
                // or not the folder exists.
                resultViewData.CurrentUserWorkingFolderPath = sourceEntity.GetUserWorkingFolderPath(databaseUser, out exists);
                resultViewData.DefaultWorkingFolderPath = sourceEntity.GetUserDefaultWorkingFolderPath(databaseUser);
                resultViewData.LocalFileName = sourceEntity.GetFileName();
                // A null session user never counts as the check-out user, even when the entity has
                // no check-out user (null == null would otherwise be true).
                resultViewData.IsCheckedOutByCurrentUser = databaseUser != null && databaseUser == sourceEntity.CheckOutUser;
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when exactly one level is requested; deeper
                // or zero-depth queries skip that lookup.
                if (depth == 1)
                {
                    EntityId targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, targetEntityId);
                }
				resultViewData.FileCreationDate = sourceEntity.FileCreationDate;
				resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
				resultViewData.FileAccessDate = sourceEntity.FileAccessDate;
				resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
				resultViewData.FileAttributes = sourceEntity.FileAttributes;
				resultViewData.Checksum = sourceEntity.Checksum;
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.Name = sourceEntity.Name;
				// Without an owner the owner id stays unset rather than failing on a null entity.
				if (sourceEntity.Owner != null) resultViewData.OwnerEntityId =
					EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // For a new item the owner id comes from the parent, so the client knows where the
                // item will be created.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
			if (importFileProductsDialogView != null) resultViewData.ImportFileProductsDialogView =
				ViewDataServiceFactory.QueryViewData<ImportFileProductsDialogViewData>(session, importFileProductsDialogView,
					childDepth, filter);
        }

        /// <summary>
        /// Copies from the view data into the specified target entity.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="targetEntity">The entity being updated.</param>
        /// <param name="sourceViewData">The view data being copied.</param>
        protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, GetFileProductViewData sourceViewData)
        {
			// Writes back the same file fields that CopyFromEntity reads, except the per-user and
			// check-out-user values, which are derived and never stored from the client.
			targetEntity.FileCreationDate = sourceViewData.FileCreationDate;
			targetEntity.FileModificationDate = sourceViewData.FileModificationDate;
			targetEntity.FileAccessDate = sourceViewData.FileAccessDate;
			targetEntity.FileSizeInBytes = sourceViewData.FileSizeInBytes;
			targetEntity.FileAttributes = sourceViewData.FileAttributes;
			targetEntity.Checksum = sourceViewData.Checksum;
			targetEntity.CheckOutPath = sourceViewData.CheckOutPath;
			targetEntity.Name = sourceViewData.Name;
			// Saves the entity even when it is new, so creation and edit go through the same path.
			session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new entity instance that is ready to be populated using CopyToEntity().
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="parentEntity">The parent entity, that owns or contains this new entity. For data views that represent a parent entity, parentEntity is always a server-side entity type, even if the view data itself has been created using a wrapped revision reference.</param>
        /// <returns>The new server-side domain entity instance.</returns>
        protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null when the parent matches none of the cases below, so an unsupported parent
			// yields no entity.
			FileProduct result = null;
			// Order matters: the more specific parent types are tested before the IElement case,
			// since a type matching several branches takes the first.
			if (parentEntity is DirectoryProduct)
			{
				DirectoryProduct dp = (DirectoryProduct)parentEntity;
				result = new FileProduct();
				result.ParentDirectoryProduct = dp;
			}

			else if (parentEntity is Pattern)
			{
				Pattern pp = (Pattern)parentEntity;
				result = new FileProduct();
				result.ParentAsPattern = pp;
			}

			else if (parentEntity is IElement)
			{
				IElement ie = (IElement)parentEntity;
				result = new FileProduct();
				// For other elements the new file is attached through the parent's owned-elements
				// list rather than a parent property.
				ie.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapped parent is unwrapped and the call repeated with the domain instance, so
				// wrappers get the same parent rules as plain entities. A null parent reaches this
				// line and fails on GetType().
				result = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
			}
			return result;
        }


		# endregion

		# region EntityRevisionViewDataServiceBase implementation

        /// <summary>
        /// Copies the specified source entity into the view data.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="resultViewData">The view data being built.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The (possibly null) input revision entity.</param>
        /// <param name="depth">Depth in the entity structure, controls how much that will be loaded.</param>
        /// <param name="filter">The optional filter used to filter the requested data.</param>
        /// <remarks>
        /// CopyFromEntity() is called after the entity instance has been retrieved from the database.
        /// </remarks>
        protected override void CopyFromEntityRevision(RiaSession session, GetFileProductViewData resultViewData,
			object parentEntity, FileProductRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Same clamp as the live path: depth 0 gives child depth 0.
			int childDepth = Math.Max(0, depth - 1);

            // Stays null, so the import dialog view is never filled for revisions.
            FileProductRevision importFileProductsDialogView = null;

            if (sourceEntity != null)
            {
				// A revision has no local file lookup, so the local file name is taken from the
				// stored name.
				resultViewData.LocalFileName = sourceEntity.Name;
            }
            if (sourceEntity != null)
            {
                // As in the live path, grandchild counts are loaded only at depth 1.
                if (depth == 1)
                {
                    EntityId targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, targetEntityId);
                }
				resultViewData.FileCreationDate = sourceEntity.FileCreationDate;
				resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
				resultViewData.FileAccessDate = sourceEntity.FileAccessDate;
				resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
				resultViewData.FileAttributes = sourceEntity.FileAttributes;
				resultViewData.Checksum = sourceEntity.Checksum;
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.Name = sourceEntity.Name;
            }
			if (importFileProductsDialogView != null) resultViewData.ImportFileProductsDialogView =
				ViewDataServiceFactory.QueryViewData<ImportFileProductsDialogViewData>(session, importFileProductsDialogView,
					childDepth, filter);
        }
		# endregion

	}



}
