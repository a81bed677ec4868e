/*
 * Fills selection view data for a FlowProperty with the Instance's name, the stereotype id and
 * name when one is set, and an owner id. The owner is the flow specification if present, otherwise
 * the block. When there is no source entity, the owner falls back to the parent.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    public class SelectFlowPropertyViewDataService : EntityViewDataServiceBase<SelectFlowPropertyViewData, FlowProperty> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, SelectFlowPropertyViewData resultViewData, object parentEntity, FlowProperty sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			// content start OnCopyFromFlowPropertyToSelectFlowPropertyViewData.42274C16-DB86-467C-BAB4-4B02CB12FA53
			if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;
            if (sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
				// The early return gives FlowSpecification priority, so a property with both a
				// flow specification and a block reports the flow specification as owner.
				if(sourceEntity.FlowSpecification != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowSpecification);
					return;
				}
				// This check is reached only when there is no flow specification. If the block is
				// also null, OwnerEntityId stays unset.
				if(sourceEntity.Block != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
					return;
				}
			}
			else if (parentEntity != null) {
				    // Without a source entity, the parent, when given, is used as the owner.
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// content end
		}
    }
}
