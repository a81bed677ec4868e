/*
 * Maps an InternalBlockDiagram, or one of its revisions, to a requirement node view data holding
 * name, stereotype id and name, and owner id. The entity path takes the owner from the diagram's
 * block. When there is no entity, it takes the owner from the parent. The revision path fills only
 * the name and stereotype. It never sets an owner, and for a null revision it leaves the view data
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class RequirementInternalBlockDiagramNodeInternalBlockDiagramViewDataService : EntityAndRevisionViewDataServiceBase
		<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData, InternalBlockDiagram, InternalBlockDiagramRevision>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData resultViewData,
			object parentEntity,
			InternalBlockDiagram sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				// The stereotype id and name are set only when a stereotype exists; otherwise both
				// stay unset.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				
				// A diagram with no block leaves OwnerEntityId unset.
				if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					var parentEntityId = EntityService.GetEntityId(session, parentEntity);
					resultViewData.OwnerEntityId = parentEntityId;
				}
			}
		}

		protected override void CopyFromEntityRevision(
			RiaSession session,
			RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData resultViewData,
			object parentEntity,
			InternalBlockDiagramRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
			// Unlike the entity path, a null revision does not fall back to the parent, and the
			// revision's owner is never copied.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}
}
