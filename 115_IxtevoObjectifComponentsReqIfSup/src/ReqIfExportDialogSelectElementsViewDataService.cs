/*
 * Builds the element-selection part of the ReqIF export dialog for a project. The project's
 * packages are loaded as extending entities under the "Packages" extension point, and export
 * rights are checked. The packages are then turned into child view data, with grand-child counts
 * computed only at depth 1. The service can also create projects under an organization, an element
 * or a wrapped domain entity. Saving persists the project without copying any view data field onto
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfExportDialogSelectElementsViewDataService :
        EntityViewDataServiceBase<ReqIfExportDialogSelectElementsViewData, Project>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT =
            ExportImportRights.ReqIfExport;

        protected override void CopyFromEntity(RiaSession session, ReqIfExportDialogSelectElementsViewData resultViewData, object parentEntity,
                                               Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Remove one level from the depth to prevent endless querying.
            int newDepth = Math.Max(0, depth - 1);
            object reqIfFile = null;
            
            // Each pair holds an entity and the view data type to build for it; the list stays
            // empty when there is no project.
            IEnumerable<KeyValuePair<object, Type>> packages = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Asks the factory for the entities registered for this view data type under the
                // "Packages" extension point, run through the filter.
                packages = ViewDataServiceFactory.LoadExtendingEntities<ReqIfExportDialogSelectElementsViewData>
                    (session, "Packages", sourceEntity, filter);
            }

             // The rights check runs even when the project is null, and after the packages have
             // already been loaded.
             ExportImportRightsHelper.VerifyExportImportRights(session,sourceEntity, ExportImportRights.ReqIfExport);
             if (sourceEntity != null)
             {
                 GrandChildCounts grandChildCounts = null;
                 // Grand-child counts are gathered only for the first level; at any other depth,
                 // null is passed to the collection query.
                 if (depth == 1)
                 {
                     EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                     grandChildCounts = this.GetGrandChildCounts(session, entityId);
                 }
                 // The element type is the general ViewData because each package pair carries its
                 // own view data type.
                 resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, packages, depth, filter, grandChildCounts);
                 if (sourceEntity.Owner != null)
                 {
                     resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                 }

             }
             else if (parentEntity != null)
             {
                 // With no project, the owner id falls back to the parent entity.
                 resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
             }

            
            
            if (reqIfFile != null)
            {
                resultViewData.ReqIfFileExportDataView = ViewDataServiceFactory.QueryViewData<ReqIfFileExportDataViewData>(session, reqIfFile, newDepth, filter);
            }
            
        }

        /// <summary>
        /// Returns true so the base class's grand-child counting is enabled for this view data.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId,
                                                                    ViewDataChildEntityInformation
                                                                            viewDataGrandChildEntityInformation)
        {
            // Hands the entity id and child-entity information unchanged to the child count
            // service.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, ReqIfExportDialogSelectElementsViewData sourceViewData)
        {
            // Only persists the project; no value from the view data is written onto it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent is tried as an organization, then as an element, then as a domain wrapper;
        /// any other parent yields null. The parent must not be null, because the last branch calls
        /// GetType on it.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;
            Organization organization = parentEntity as Organization;
            if (organization != null)
            {
                result = new Project();
                result.ParentOrganization = organization;
            }
            else
            {
                IElement parentElement = parentEntity as IElement;
                if (parentElement != null)
                {
                    result = new Project();
                    parentElement.AddItemToOwnedElements(result);
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // The wrapped instance goes through the same checks, so a wrapper around an
                    // organization yields a project whose parent organization is that
                    // organization.
                    result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
    }
}
