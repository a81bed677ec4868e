using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationEntityWrappers;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    

    /// <summary>
    /// This service can be used to load <see cref="ImportProjectDialogData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ImportProjectDialogDataService :
        EntityViewDataServiceBase<ImportProjectDialogData, Project>
    {
        /// <summary>
        /// Import requires only the SXMI import right.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_IMPORT =
            ExportImportRights.SxmiImport;

        /// <summary>
        /// Fills the import dialog: checks import rights, loads the caller's most recent imported
        /// file setting and sets the owner id.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            ImportProjectDialogData resultViewData,
            object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            RecentlyImportedXmiFileSetting recentlyImportedXmiFileSetting = null;

            // Runs before the null check, so the rights are verified even when no project is
            // given.
            ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity,
                NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_IMPORT);

            if (sourceEntity != null)
            {
                // Loaded only for an existing project; a new project gets no recent file setting.
                LoadRecentlyImportedXmiFileSetting(session, ref recentlyImportedXmiFileSetting);

            }

            // Calculate total amount of child elements of this entity and its child elements
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    // The counts are computed but not attached to the viewdata.
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {

                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            if (recentlyImportedXmiFileSetting != null)
            {
                // Left unset when there is no session user or the user has no stored setting.
                resultViewData.RecentlyImportedXmiFileSetting =
                    ViewDataServiceFactory.QueryViewData<
                        RecentlyImportedXmiFileSettingViewData>(session, recentlyImportedXmiFileSetting, childDepth,
                        filter);
            }
        }

        // Method to write the actual data in an entity
        protected override void CopyToEntity(RiaSession session, Project targetEntity,
            ImportProjectDialogData sourceViewData)
        {
            // Write the actual data in an entity
            session.SaveOrUpdate(targetEntity);
        }

        // Method to create the actual entity
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project newInstance = null;

            if (parentEntity is Organization organization)
            {
                newInstance = new Project {ParentOrganization = organization};
            }
            else if (parentEntity is IElement element)
            {
                newInstance = new Project();

                element.AddItemToOwnedElements(newInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {

                // Support for adding this entity directly under a MOLD (added only for the sake of 
                // completeness). Will just get the parent of the mold and use it as the parent entity. 
                // If no corresponding parent is found null will returned. 
                newInstance = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newInstance;
        }

        private static void LoadRecentlyImportedXmiFileSetting(RiaSession session,
            ref RecentlyImportedXmiFileSetting recentlyImportedXmiFileSetting)
        {
            // Sessions without a user, such as system calls, leave the setting null instead of
            // failing.
            var sessionUser = session.GetSessionUserOrDefault();

            if (sessionUser == null)
            {
                return;
            }

            // Only the first stored setting is used; an empty list gives null.
            recentlyImportedXmiFileSetting = sessionUser.GetRecentlyImportedXmiFileSetting(session).FirstOrDefault();
        }
    }
}
