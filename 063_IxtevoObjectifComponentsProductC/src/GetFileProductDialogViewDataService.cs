/*
 * Builds the file-product dialog view data from a live FileProduct or a FileProductRevision,
 * nesting a full file-product view plus the session user's recently used path settings. For a live
 * file it finds the enclosing Project and the session user's membership in it; from that
 * membership come the recently used paths and the UseWorkingFolders flag, which falls back to true
 * whenever the user, project, membership or stored setting is missing. Writing back passes the
 * nested view to the view data factory and then saves the entity. Creation attaches a new file to
 * a directory, pattern or element parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
    public class GetFileProductDialogViewDataService :
        EntityAndRevisionViewDataServiceBase<GetFileProductDialogViewData, FileProduct, FileProductRevision>
    {
        /// <summary>
        /// With a source entity, the nested view is queried with the same entity type, depth and
        /// filter and the owner comes from the entity's Owner; with none, the nested view is
        /// initialised from the parent and the parent supplies the owner id.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            GetFileProductDialogViewData resultViewData, object parentEntity, FileProduct sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var cascadingDepth = Math.Max(0, depth - 1);

           // Starts empty so the settings collection at the end is still built when the entity is
           // null or no settings are found.
           var recentlyUsedPathSettings = new List<RecentlyUsedPathSetting>() as IEnumerable<RecentlyUsedPathSetting>;
           if (sourceEntity != null)
           {
               var currentUser = session.GetDatabaseUser();
               resultViewData.CurrentUserWorkingFolderPath = sourceEntity.GetUserWorkingFolderPath(currentUser);
               // Both loaders stop at the first missing link; the list then stays empty and the
               // download flag falls back to its default.
               LoadRecentlyUsedPathSettings(session, sourceEntity, ref recentlyUsedPathSettings);
               LoadFileProductDownloadSettings(session, sourceEntity, ref resultViewData);
           }
           
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var ownVersionEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownVersionEntityId);
                }

                resultViewData.GetFileProductView = ViewDataServiceFactory.QueryViewData<GetFileProductViewData>(
                    session,
                    sourceEntity,
                    entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.GetFileProductView = ViewDataServiceFactory.InitViewData<GetFileProductViewData>(
                    session,
                    parentEntity,
                    entityType, depth, filter);
            }

            // Built in both branches, so a null source entity yields an empty settings collection.
            resultViewData.RecentlyUsedPathSettings
                = ViewDataServiceFactory.QueryViewDataCollection<RecentlyUsedPathSettingViewData>(
                    session,
                    recentlyUsedPathSettings,
                    depth, filter);
        }

        /// <summary>
        /// Each guard returns early without touching the caller's list, so a missing user, a file
        /// outside a Project, a user not in the project, or null settings all leave the initial
        /// empty list.
        /// </summary>
        static void LoadRecentlyUsedPathSettings(RiaSession session,
            FileProduct fileProduct, ref IEnumerable<RecentlyUsedPathSetting> recentlyUsedPathSettings)
        {
            var currentUser = session.GetDatabaseUser();
            if (currentUser == null)
            {
                return;
            }

            var project = fileProduct.GetElementContext() as Project;
            if (project == null)
            {
                return;
            }

            // Members are matched by database user id rather than by reference; if several match,
            // the first one is used.
            var projectUser = project.ProjectUsers.Where(pu => pu.User.DatabaseUser.Id == currentUser.Id).FirstOrDefault();
            if (projectUser == null)
            {
                return;
            }

            var relatedSettings = projectUser.GetRecentlyUsedPathSettings(session);
            if (relatedSettings != null)
            {
                recentlyUsedPathSettings = relatedSettings;
            }
        }

        /// <summary>
        /// Follows the same lookup chain as LoadRecentlyUsedPathSettings, but every early exit
        /// applies the default flag. Only the first stored download setting counts: a member
        /// without one gets UseWorkingFolders = true, and a member whose first setting holds false
        /// gets false.
        /// </summary>
        static void LoadFileProductDownloadSettings(RiaSession session, FileProduct fileProduct, ref GetFileProductDialogViewData resultViewData)
        {
            var currentUser = session.GetDatabaseUser();
            if (currentUser == null)
            {
                SetDefaultFileProductDownloadSettings(ref resultViewData);
                return;
            }

            var project = fileProduct.GetElementContext() as Project;
            if (project == null)
            {
                SetDefaultFileProductDownloadSettings(ref resultViewData);
                return;
            }

            var projectUser = project.ProjectUsers.Where(pu => pu.User.DatabaseUser.Id == currentUser.Id).FirstOrDefault();
            if (projectUser == null)
            {
                SetDefaultFileProductDownloadSettings(ref resultViewData);
                return;
            }

            var fileProductDownloadSettings = projectUser.GetFileProductDownloadSettings(session).FirstOrDefault();
            if (fileProductDownloadSettings != null)
            {
                resultViewData.UseWorkingFolders = fileProductDownloadSettings.UseWorkingFolders;
            }
            else
            {
                SetDefaultFileProductDownloadSettings(ref resultViewData);
            }

        }

        static void SetDefaultFileProductDownloadSettings(ref GetFileProductDialogViewData resultViewData)
        {
            resultViewData.UseWorkingFolders = true;
        }

        /// <summary>
        /// The nested view is written only when present, but the entity is saved in either case.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
            FileProduct targetEntity, GetFileProductDialogViewData sourceViewData)
        {
            if (sourceViewData.GetFileProductView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session,
                    targetEntity, sourceViewData.GetFileProductView);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Tests directory, pattern, other element, then a domain entity wrapper that is unwrapped
        /// and dispatched again; package and extension parents are not handled here. An unmatched
        /// parent returns null, and a null parent throws at GetType().
        /// </summary>
        protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
        {
            FileProduct result = null;
            if (parentEntity is DirectoryProduct)
            {
                var directory = (DirectoryProduct)parentEntity;
                result = new FileProduct { ParentDirectoryProduct = directory };
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                result = new FileProduct { ParentAsPattern = pattern };
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new FileProduct();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper)
                .IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session,
                    ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Revision counterpart: the settings list is never filled on this path, so the collection
        /// is always built from an empty list; the nested view is queried only when the revision is
        /// present, and no owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            GetFileProductDialogViewData resultViewData, object parentEntity, FileProductRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            var cascadingDepth = Math.Max(0, depth - 1);

            var recentlyUsedPathSettings = new List<RecentlyUsedPathSettingRevision>() as IEnumerable<RecentlyUsedPathSettingRevision>;

            if (sourceEntity != null)
            {
                    if (depth == 1)
                    {
                    var ownVersionEntityId = EntityService.GetEntityId(session, sourceEntity);
                    var grandChildCounts = GetGrandChildCounts(session, ownVersionEntityId);
                    }

                    resultViewData.GetFileProductView = ViewDataServiceFactory.QueryViewData<GetFileProductViewData>(
                        session,
                        sourceEntity,
                        depth, filter);
            }

            resultViewData.RecentlyUsedPathSettings
                = ViewDataServiceFactory.QueryViewDataCollection<RecentlyUsedPathSettingViewData>(
                    session,
                    recentlyUsedPathSettings,
                    depth, filter);
        }
    }
}
