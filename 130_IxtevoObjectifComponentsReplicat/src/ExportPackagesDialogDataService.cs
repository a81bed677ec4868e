using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
    

    /// <summary>
    /// This service can be used to load <see cref="ExportPackagesDialogData"/> viewdatas.
    /// <seealso cref="IEntityViewDataService"/>
    /// </summary>
    public class ExportPackagesDialogDataService :
        EntityViewDataServiceBase<ExportPackagesDialogData, Project>
    {
        /// <summary>
        /// Combined mask used only to report missing rights when the user holds neither export
        /// right, so the message names both formats.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT =
            ExportImportRights.SxmiExport | ExportImportRights.XmiExport;

        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT =
            ExportImportRights.SxmiExport;

        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT =
            ExportImportRights.XmiExport;

        /// <summary>
        /// Fills the export dialog from a project: its packages, its root activities, the caller's
        /// export rights and the owner id. Throws when a project is given but the caller has
        /// neither export right.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ExportPackagesDialogData resultViewData,
            object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Integer value that specifies the depth of child entities that shall be loaded within this viewdata
            int childDepth = Math.Max(0, depth - 1);

            // Stays empty, so EntitiesToExport is always queried with no entities here.
            IEnumerable<object> entitiesToExport = new List<object>();

            IEnumerable<Activity> activities = new List<Activity>();

            IEnumerable<KeyValuePair<object, Type>> packages = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                // Packages come through the extending-entities lookup under the key "Packages",
                // each paired with its runtime type so the factory can pick the matching viewdata
                // service.
                packages = ViewDataServiceFactory.LoadExtendingEntities<ExportPackagesDialogData>(session, "Packages",
                    sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                activities = sourceEntity.RootActivities;

                // A null result leaves both flags at their defaults, so the check below then
                // throws.
                var exportImportRights =
                    ExportImportRightsHelper.GetContextRights(session, sourceEntity);

                if (exportImportRights.HasValue)
                {
                    resultViewData.HasSxmiExportRights =
                        ExportImportRightsHelper.IncludesValue(exportImportRights.Value,
                            NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
                    
                    resultViewData.HasXmiExportRights =
                        ExportImportRightsHelper.IncludesValue(exportImportRights.Value,
                            NECESSARY_EXPORT_IMPORT_RIGHTS_XMI_EXPORT);
                }

                // Either right alone is enough to open the dialog; only the lack of both fails.
                if (!resultViewData.HasSxmiExportRights && !resultViewData.HasXmiExportRights)
                {
                    ExportImportRightsHelper.ThrowMissingRightsException(
                        NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT);
                }
            }

            // Calculate total amount of child elements of this entity and its child elements
            if (sourceEntity != null)
            {
                // Counts are only computed at depth 1, where children are shown but not loaded, so
                // the client can tell which nodes still have children to expand lazily.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }


                // Query viewdatas for child entities and attach it to corresponding viewdata properties
                resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<
                    ViewData>(session, packages, depth, filter,
                    grandChildCounts);

    
                // A project without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {

                // For a new project there is no source entity, so the parent it will be created
                // under is reported as owner, and no rights check or package loading happens.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Query viewdatas for child entities and attach it to corresponding viewdata properties
            resultViewData.EntitiesToExport =
                ViewDataServiceFactory.QueryViewDataCollection<ExportEntityViewData
                >(session, entitiesToExport, depth, filter);

            // With no source entity this passes the empty list, giving an empty collection.
            resultViewData.RootActivities =
                ViewDataServiceFactory.QueryViewDataCollection<ExportActivityViewData>(
                    session, activities, depth, filter);
        }

        /// <summary>
        /// Makes the base class call CountGrandChildEntities below when child counts are requested.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId,
            ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

        // Method to write the actual data in an entity
        protected override void CopyToEntity(RiaSession session, Project targetEntity,
            ExportPackagesDialogData sourceViewData)
        {
            // Check if entity has been modified in multiuser scenarios
            if (EntityService.GetEntityVersion(targetEntity) !=
                sourceViewData.Version)
            {
                // The client edited an older version of the project; saving would overwrite
                // another user's change.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Write the actual data in an entity
            session.SaveOrUpdate(targetEntity);
        }

        // Method to create the actual entity
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project newInstance = null;

            // Under an organization the project is linked by its ParentOrganization property.
            if (parentEntity is Organization organization)
            {
                newInstance = new Project {ParentOrganization = organization};
            }
            else if (parentEntity is IElement element)
            {
                newInstance = new Project();

                // Under an element the project joins the element's owned elements instead of
                // getting a parent organization.
                element.AddItemToOwnedElements(newInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {

                // Support for adding this entity directly under a MOLD (added only for the sake of 
                // completeness). Will just get the parent of the mold and use it as the parent entity. 
                // If no corresponding parent is found null will returned. 
                newInstance = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            // Null when the parent matches none of the branches, including a wrapper whose inner
            // instance matches none.
            return newInstance;
        }
    }
}
