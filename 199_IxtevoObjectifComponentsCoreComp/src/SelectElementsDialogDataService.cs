/*
 * Builds the data for the multi-element selection dialog from a project. It loads the entities
 * registered under "Packages" for this view-data type and turns them into a ViewData collection,
 * adding grand-child counts when called at depth 1. The owner id is set from the project's Owner,
 * or from parentEntity in the create case. Grand-child counting for lazy loading is switched on
 * and handed to the element counting service.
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
    public class SelectElementsDialogDataService : EntityViewDataServiceBase<SelectElementsDialogData, Project>
    {
        /// <summary>
        /// The steps run in this order: collect the packages, build the collection, then resolve
        /// the owner. A null project with a null parent leaves resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            SelectElementsDialogData resultViewData,
            object parentEntity,
            Project sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
           	
            IEnumerable<KeyValuePair<object, Type>> packagesProperty = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Extending entities are looked up under the SelectElementsDialogData type, so
                // this dialog sees its own registrations under "Packages".
                packagesProperty = ViewDataServiceFactory.LoadExtendingEntities<SelectElementsDialogData>(session, "Packages", sourceEntity, filter);
            }
			
    
    
            if (sourceEntity != null)                                               
            {   
                
                // The counts stay null unless depth is 1, and only the top-level call pays for the
                // count query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                // The packages are exposed as base-type ViewData because each loaded pair carries
                // its own Type.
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
        /// Enables grand-child counts for lazy loading, which are supplied by the override that
        /// follows.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get { return true; }
        }
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)       
        {
            // Uses the same element-based counting as the single-selection dialog, passing the
            // arguments through unchanged.
            return ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);        
        }

    }
}
