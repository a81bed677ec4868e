/*
 * Maps one CustomizedViewType entity onto an AvailableCustomizedViewTypeData, copying its name and
 * its owner's entity id. When no entity is given, the owner id comes from the parent entity
 * instead.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices {
     using System;
     using System.Collections.Generic;
     using System.Collections;
     using Ixtevo.RiaFramework.RiaViewData;
     using Ixtevo.RiaFramework.RiaServices;
     using Ixtevo.Objectif.Components.EntityComponent.Entities;
     using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
     using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
     using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
    
public class AvailableCustomizedViewTypeDataService : EntityViewDataServiceBase<AvailableCustomizedViewTypeData, 
    CustomizedViewType>
     {
        protected override void CopyFromEntity(RiaSession session, 
            AvailableCustomizedViewTypeData resultViewData, 
            Object parentEntity, 
            CustomizedViewType sourceEntity,
            Type entityType, int depth,
            IEnumerable<RiaFilter.Filter> filter)
        {
            // When a source entity is present, the parent argument is never consulted. An entity
            // without an owner therefore leaves OwnerEntityId unset rather than falling back to
            // the parent.
            if(sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;	
                if (sourceEntity.Owner != null)
                {
                     resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // This fallback is for view data with no backing entity: the parent becomes the
                // owner id. If both source and parent are null, nothing is written.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
    }
}
