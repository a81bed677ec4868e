/*
 * Fills the view data of a standard port for reading: its name, its stereotype id and name, the
 * stereotype hierarchy and the owner id taken from the port's block. When no port is given, the
 * owner id comes from the parent. This class overrides only the read path.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortViewDataService : EntityViewDataServiceBase<StandardPortViewData, StandardPort>
	{
		protected override void CopyFromEntity(RiaSession session, StandardPortViewData resultViewData, object parentEntity, StandardPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

			if(sourceEntity != null)
			{
                // The hierarchy is computed only when a stereotype is set; otherwise it is left
                // unset.
                if(sourceEntity.Instance.StereoType!=null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }

				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType!=null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName =sourceEntity.Instance.StereoType.Name;
				}

				// The owner id is the port's block, and it is not set when the port has no block.
				if(sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else
			{
				// Without a port, nothing but the parent's entity id is filled in.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}


	}
}
