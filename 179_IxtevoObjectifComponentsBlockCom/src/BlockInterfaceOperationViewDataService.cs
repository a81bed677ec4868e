/*
 * Fills view data for a BlockInterfaceOperation with its name, its stereotype id, name and
 * hierarchy, and the id of the owning block interface. The class overrides only the read
 * direction. When no source entity is given, it fills just OwnerEntityId from the parent, if there
 * is one.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    public class BlockInterfaceOperationViewDataService : EntityViewDataServiceBase<BlockInterfaceOperationViewData, BlockInterfaceOperation> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, BlockInterfaceOperationViewData resultViewData, object parentEntity, BlockInterfaceOperation sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			// content start OnCopyFromBlockInterfaceOperationToBlockInterfaceOperationViewData.6FC1E703-C52C-44C9-9B4A-4353AC9E5AD9
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
			    // The hierarchy is resolved only when the operation's Instance has a stereotype.
			    resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
			}
			if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Instance.Name;
            // Stereotype id and name are set together, and both stay unset when the Instance has
            // no stereotype.
            if (sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
				// The owner is the block interface; an operation without one gets no
				// OwnerEntityId.
				if(sourceEntity.BlockInterface != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockInterface);
					return;
				}
			}
			else if (parentEntity != null) {
				    // With no source entity, the parent, when given, is taken as the owner.
				    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// content end
		}
    }
}
