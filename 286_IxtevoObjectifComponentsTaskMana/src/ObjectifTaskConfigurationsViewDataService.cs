using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    /// <summary>
    /// This view data source service works on behalf of various Domain objects when accessing ObjectifTaskConfigurations.
    /// It is used when the data source has no entity for the ObjectifTaskConfiguration as the accessed relation is empty.
    /// This service is needed because <see cref="EntityService.QueryEntity{ExpectedType}(RiaSession, EntityId)"/> and
    /// <see cref="EntityService.QueryChildren{ExpectedOwnerType,ExpectedChildType}(RiaSession, EntityId)"/> cannot query entity/entities from database
    /// relying on owner type and its relation property name only.
    /// </summary>
	public class ObjectifTaskConfigurationsViewDataService : EntityViewDataServiceBase<ObjectifTaskConfigurationsViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ObjectifTaskConfigurationsViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth is decremented for children but never goes below zero. For example, depth 0
            // and depth 1 both give 0.
            int childDepth = System.Math.Max(0 /* minimum depth is zero */, depth - 1);
            IEnumerable<ObjectifTaskConfiguration> items = new List<ObjectifTaskConfiguration>();
			// The unreduced depth is passed, so nested items are mapped with the caller's depth.
			resultViewData.ObjectifTaskConfigurations = ViewDataServiceFactory.QueryViewDataCollection<ObjectifTaskConfigurationViewData>(session, items, depth, filter);
        }
	}            
}
