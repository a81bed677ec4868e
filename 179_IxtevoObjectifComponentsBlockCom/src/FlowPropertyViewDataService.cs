/*
 * Reads a FlowProperty into a FlowPropertyViewData: its name, its stereotype hierarchy, id and
 * name, and the id of the entity that owns it. The owner can be either a flow specification or a
 * block, and the method chooses between them in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;



namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region Class FlowPropertyViewDataService

	public class FlowPropertyViewDataService : EntityViewDataServiceBase<FlowPropertyViewData, FlowProperty>
	{
		#region Protected Methods

		/// <summary>
		/// The stereotype hierarchy and the stereotype id and name are filled only when a
		/// stereotype is set. Otherwise those fields keep what the view data already held.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			FlowPropertyViewData resultViewData,
			object parentEntity,
			FlowProperty sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Instance.StereoType != null)
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Source ownership
				if (sourceEntity.FlowSpecification != null)
				{
					// A FlowSpecification takes precedence over a Block. With both set,
					// OwnerEntityId is the flow specification's id. With neither set, it is left
					// unchanged.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowSpecification);
				}
				else if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else if (parentEntity != null)
			{
				// Parent ownership
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		#endregion
	}

	#endregion
}
