/*
 * Builds the data for the element-selection dialog from a project. The entities registered under
 * "Packages" for this view-data type are loaded as pairs of object and Type, then turned into one
 * collection of view data. The owner id comes from the project's Owner, or from the parent when no
 * project is given. The service also opts into grand-child counting for lazy loading, which it
 * delegates to the element counting service.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectElementDialogDataService : EntityViewDataServiceBase<SelectElementDialogData, Project>
    {
        /// <summary>
        /// Gathers the packages, builds their collection with optional grand-child counts, and then
        /// sets the owner id. This runs in the same order as in the other project-based dialog
        /// services.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            SelectElementDialogData resultViewData,
            object parentEntity,
            Project sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
           	
            IEnumerable<KeyValuePair<object, Type>> packagesProperty = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // The generic argument keys the lookup of extending entities to
                // SelectElementDialogData. The filter is applied while loading.
                packagesProperty = ViewDataServiceFactory.LoadExtendingEntities<SelectElementDialogData>(session, "Packages", sourceEntity, filter);
            }
			
    
    
            if (sourceEntity != null)                                               
            {   
                
                // Counts are fetched only at depth 1. Deeper calls pass null to
                // QueryViewDataCollection.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                // The collection is requested as the base ViewData type, matching the object/Type
                // pairs rather than a single entity class.
                resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, packagesProperty, depth, filter, grandChildCounts);

                //OWNER PROPERTIES
                if (sourceEntity.Owner != null)                                                             
                {                                                                           
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                //CREATE CASE FOR OwnerEntityId (can also be ProjectRevision or OrganizationRevision) 
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);                   
            }
        }
        /// <summary>
        /// Returning true opts this service into grand-child counting for lazy loading. The counts
        /// come from CountGrandChildEntities below.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get { return true; }
        }
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)       
        {
            // Counting is delegated to CountGrandChildElements, which receives the session, the
            // entity id and the child information unchanged.
            return ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);        
        }

    }
}
