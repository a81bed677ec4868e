/*
 * Fills the organization task configurations pane with the organization's task configurations,
 * converted to view data through the view data service factory. At depth 1 it also fetches
 * grandchild counts for the organization and hands them to the collection query; at any other
 * depth null is passed instead. The organization's owner id is copied when present. When no
 * organization is given, the parent entity's id becomes the owner, as for a new pane.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    /// <summary>
    /// OrganizationTaskConfigurationsPane
    /// </summary>
    public class OrganizationTaskConfigurationsPaneDataService : EntityViewDataServiceBase<OrganizationTaskConfigurationsPaneData, Organization>
    {
        /// <summary>
        /// Copies data to view model from domain object model.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="entityType"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntity(RiaSession session, OrganizationTaskConfigurationsPaneData resultViewData, object parentEntity, Organization sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0 /* minimum depth is zero */, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts need the organization's id and are looked up only at depth 1;
                // depth 0 or 2 skips the lookup and leaves the counts null.
                if (depth == 1)
                {
                	EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                
				// Reads the ObjectifTaskConfigurations relation through the base's GetItems with
				// the relation name and filters; the unchanged depth is then passed on to the
				// collection query.
				IEnumerable<ObjectifTaskConfiguration> domainObjectifTaskConfigurations = GetItems<ObjectifTaskConfiguration>(session, sourceEntity.ObjectifTaskConfigurations, "ObjectifTaskConfigurations", filter);
				resultViewData.ObjectifTaskConfigurations = ViewDataServiceFactory.QueryViewDataCollection<ObjectifTaskConfigurationViewData>(session, domainObjectifTaskConfigurations, depth, filter, grandChildCounts);
                // OwnerEntityId stays unset when the organization has no owner.
                if (sourceEntity.Owner != null) 
                {
                	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)  // Create
		    {
		        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		    }
        }
    }
}
