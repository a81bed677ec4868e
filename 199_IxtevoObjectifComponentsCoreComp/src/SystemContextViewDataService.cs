/*
 * Builds the system-context view from a project. It loads the entities registered under "Packages"
 * for SystemContextViewData, then wraps them as a ViewData collection. At depth 1, grand-child
 * counts for the project are attached. The owner id is taken from the project's Owner or, when no
 * project is given, from parentEntity. Lazy-loading grand-child counts are enabled and computed by
 * the element counting service.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SystemContextViewDataService : EntityViewDataServiceBase<SystemContextViewData, Project>
    {
        /// <summary>
        /// Fills resultViewData in place. Nothing is returned, and nothing is set when both the
        /// source and the parent are null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, 
            SystemContextViewData resultViewData, 
            object parentEntity, 
            Project sourceEntity,
            Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
           	
            IEnumerable<KeyValuePair<object, Type>> packagesProperty = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Loads the package entities extending this view for the project, using the
                // request filter.
                packagesProperty = ViewDataServiceFactory.LoadExtendingEntities<SystemContextViewData>(session, "Packages", sourceEntity, filter);
            }
			
    
    
            if (sourceEntity != null)                                               
            {   
                
                // Only a depth-1 call looks up the project's entity id and fetches its grand-child
                // counts.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                // Both depth and counts are forwarded, so the nested package view data is expanded
                // as far as depth allows.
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
        /// Turns on grand-child counting for lazy loading in this view.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get { return true; }
        }
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)       
        {
            // Counts are produced by CountGrandChildElements for the given entity id and child
            // information.
            return ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);        
        }

    }
}
