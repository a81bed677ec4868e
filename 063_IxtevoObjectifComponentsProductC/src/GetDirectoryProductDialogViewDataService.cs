using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Serves the directory dialog: working folder, recently used paths and download options for
    /// the current user, for live directories and their revisions.
    /// </summary>
    public class GetDirectoryProductDialogViewDataService : EntityAndRevisionViewDataServiceBase<GetDirectoryProductDialogViewData, DirectoryProduct, DirectoryProductRevision>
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
        protected override void CopyFromEntity(RiaSession session, GetDirectoryProductDialogViewData resultViewData, object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // Starts as an empty list so the collection query below always gets a non-null source,
            // even for a new item or a user without settings.
            IEnumerable<RecentlyUsedPathSetting> recentlyUsedPathSettings = new List<RecentlyUsedPathSetting>();

            if (sourceEntity != null)
            {
                // The session user may be null here; the working folder call is made regardless.
                resultViewData.CurrentUserWorkingFolderPath = sourceEntity.GetUserWorkingFolderPath(SessionExtension.GetDatabaseUser(session));
                // Both loaders look up the same project user; each does its own lookup.
                LoadRecentlyUsedPathSettings(session, sourceEntity, ref recentlyUsedPathSettings);
                LoadDirectoryProductDownloadSettings(session, sourceEntity, ref resultViewData);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are loaded only when exactly one level is requested.
                if (depth == 1)
                {
                    EntityId targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, targetEntityId);
                }
                if (sourceEntity.Owner != null) resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // For a new directory the owner id is the parent's, so the client can place the
                // new item.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // The full depth, not the child depth, is passed on to the recently used path
            // settings.
            resultViewData.RecentlyUsedPathSettings = ViewDataServiceFactory.QueryViewDataCollection<RecentlyUsedPathSettingViewData>(session,
                recentlyUsedPathSettings, depth, filter);
        }

        /// <summary>
        /// Leaves the passed list unchanged on every early exit: no user, no project context, or
        /// the user not being a member of the project.
        /// </summary>
        private static void LoadRecentlyUsedPathSettings(RiaSession session, DirectoryProduct directoryProduct, ref IEnumerable<RecentlyUsedPathSetting> recentlyUsedPathSettings)
        {
            DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
            if (currentUser == null) return;

            Project project = directoryProduct.GetElementContext() as Project;
            if (project == null) return;

            // Matches on database user id rather than reference; the first match wins if a user
            // appears more than once.
            ProjectUser projectUser = project.ProjectUsers.Where(pu => pu.User.DatabaseUser.Id == currentUser.Id)
                .FirstOrDefault();
            if (projectUser == null) return;

            var settings = projectUser.GetRecentlyUsedPathSettings(session);
            // A null result keeps the empty default rather than passing null to the collection
            // query.
            if (settings != null)
            {
                recentlyUsedPathSettings = settings;
            }
        }

        /// <summary>
        /// Always leaves the four download flags set: either from stored settings or from the
        /// defaults, on every failure path.
        /// </summary>
        private static void LoadDirectoryProductDownloadSettings(RiaSession session, DirectoryProduct directoryProduct, ref GetDirectoryProductDialogViewData resultViewData)
        {
            DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
            if (currentUser == null)
            {
                SetDefaultDirectoryProductDownloadSettings(ref resultViewData);
                return;
            }
            Project project = directoryProduct.GetElementContext() as Project;
            if (project == null)
            {
                SetDefaultDirectoryProductDownloadSettings(ref resultViewData);
                return; 
            }

            ProjectUser projectUser = project.ProjectUsers.Where(pu => pu.User.DatabaseUser.Id == currentUser.Id)
                .FirstOrDefault();
            if (projectUser == null)
            {
                SetDefaultDirectoryProductDownloadSettings(ref resultViewData);
                return; 
            }

            // Only the first stored settings record is used; any further records are ignored.
            DirectoryProductDownloadSettings dirProductDownloadSettings = projectUser.GetDirectoryProductDownloadSettings(session).FirstOrDefault();
            if (dirProductDownloadSettings != null)
            {
                resultViewData.UseWorkingFolders = dirProductDownloadSettings.UseWorkingFolders;
                resultViewData.RecursiveCheckOut = dirProductDownloadSettings.RecursiveCheckOut;
                resultViewData.RecursiveDownload = dirProductDownloadSettings.RecursiveDownload;
                resultViewData.EmptyDirectories = dirProductDownloadSettings.EmptyDirectories;
                return;
            }
            SetDefaultDirectoryProductDownloadSettings(ref resultViewData);
        }

        /// <summary>
        /// With no stored settings every option is on: working folders, recursive check-out,
        /// recursive download and empty directories.
        /// </summary>
        private static void SetDefaultDirectoryProductDownloadSettings(ref GetDirectoryProductDialogViewData resultViewData)
        {
            resultViewData.UseWorkingFolders = true;
            resultViewData.RecursiveCheckOut = true;
            resultViewData.RecursiveDownload = true;
            resultViewData.EmptyDirectories = true;
        }

        /// <summary>
        /// Copies from the view data into the specified target entity.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="targetEntity">The entity being updated.</param>
        /// <param name="sourceViewData">The view data being copied.</param>
        protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, GetDirectoryProductDialogViewData sourceViewData)
        {
            // Nothing is copied from the view data; the dialog fields are per-user values and not
            // part of the directory entity.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new entity instance that is ready to be populated using CopyToEntity().
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="parentEntity">The parent entity, that owns or contains this new entity. For data views that represent a parent entity, parentEntity is always a server-side entity type, even if the view data itself has been created using a wrapped revision reference.</param>
        /// <returns>The new server-side domain entity instance.</returns>
        protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when no parent case matches.
            DirectoryProduct result = null;
            // Packages are tested first and IElement last, so a parent matching several types
            // takes the earliest branch.
            if (parentEntity is IPackage)
            {
                IPackage pg = (IPackage)parentEntity;
                result = new DirectoryProduct();
                result.ParentAsPackage = pg;
            }
            else if (parentEntity is DirectoryProduct)
            {
                DirectoryProduct dp = (DirectoryProduct)parentEntity;
                result = new DirectoryProduct();
                result.ParentDirectoryProduct = dp;
            }

            else if (parentEntity is Pattern)
            {
                Pattern pp = (Pattern)parentEntity;
                result = new DirectoryProduct();
                result.ParentAsPattern = pp;
            }

            else if (parentEntity is Extension)
            {
                Extension ee = (Extension)parentEntity;
                result = new DirectoryProduct();
                // Under an extension the link is set through the Extension property, not a parent
                // property.
                result.Extension = ee;
            }

            else if (parentEntity is IElement)
            {
                IElement ie = (IElement)parentEntity;
                result = new DirectoryProduct();
                ie.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped and handled by the same rules; a null parent fails
                // here on GetType().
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
        protected override void CopyFromEntityRevision(RiaSession session, GetDirectoryProductDialogViewData resultViewData, object parentEntity, DirectoryProductRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // Stays empty: revisions never show recently used paths, and the collection query gets
            // an empty list.
            IEnumerable<RecentlyUsedPathSettingRevision> recentlyUsedPathSettingRevisions = new List<RecentlyUsedPathSettingRevision>();

            if (sourceEntity != null)
            {
                // We need to load the parent project. We can't use the revision for this.

                var sourceEntityRevision = sourceEntity as IElementRevision;
                // Per-user data needs the live project, which the revision cannot give, so the
                // live directory is loaded by its original id.
                if (sourceEntityRevision != null)
                {
                    var targetEntity = EntityService.QueryEntity<DirectoryProduct>(session, sourceEntityRevision.OriginalId);
                    // If the live directory no longer exists, the working folder and download
                    // flags are left unset, not defaulted.
                    if (targetEntity != null)
                    {
                        resultViewData.CurrentUserWorkingFolderPath = targetEntity.GetUserWorkingFolderPath(SessionExtension.GetDatabaseUser(session));
                        LoadDirectoryProductDownloadSettings(session, targetEntity, ref resultViewData);
                    }
                } 
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are loaded only at depth 1, as in the live path.
                if (depth == 1)
                {
                    EntityId targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, targetEntityId);
                }
            }
            resultViewData.RecentlyUsedPathSettings = ViewDataServiceFactory.QueryViewDataCollection<RecentlyUsedPathSettingViewData>(session,
                recentlyUsedPathSettingRevisions, depth, filter);
        }
        # endregion

    }
}
