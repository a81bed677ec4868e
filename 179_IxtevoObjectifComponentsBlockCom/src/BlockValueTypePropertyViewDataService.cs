/*
 * Reads a BlockValueTypeProperty into a BlockValueTypePropertyViewData, copying its name, its
 * stereotype hierarchy, id and name, and an owner id. Only the read direction is overridden here.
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
	#region Class BlockValueTypePropertyViewDataService

	public class BlockValueTypePropertyViewDataService : EntityViewDataServiceBase<BlockValueTypePropertyViewData, BlockValueTypeProperty>
	{
		#region Protected Methods

		/// <summary>
		/// Stereotype fields change only when the entity has a stereotype, and otherwise they keep
		/// their prior values. The name, by contrast, is copied whenever the entity exists, even if
		/// it is null.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			BlockValueTypePropertyViewData resultViewData,
			object parentEntity,
			BlockValueTypeProperty sourceEntity,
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
				if (sourceEntity.ParentBlockValueType != null)
				{
					// The owner is the ParentBlockValueType. If that is null on an existing
					// entity, OwnerEntityId stays as it was, and parentEntity is consulted only
					// when sourceEntity itself is null.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockValueType);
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
