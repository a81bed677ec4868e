/*
 * Builds a FlowSpecificationNodeFlowPropertyViewData from a FlowProperty or from a
 * FlowPropertyRevision. Both paths copy the In and Out flags, the name, the flow's Type id and
 * name, and the stereotype hierarchy, id and name. Only the live-entity path resolves an owner id:
 * from the flow specification, else the block, else the passed parent when there is no entity.
 * Only the read direction is overridden here.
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
	#region Class FlowSpecificationNodeFlowPropertyViewDataService

	public class FlowSpecificationNodeFlowPropertyViewDataService : EntityAndRevisionViewDataServiceBase<FlowSpecificationNodeFlowPropertyViewData, FlowProperty, FlowPropertyRevision>
	{
		#region Protected Methods

		/// <summary>
		/// Any optional link that is null leaves its view-data fields untouched. These are Type,
		/// the stereotype, and the owner when the entity exists.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			FlowSpecificationNodeFlowPropertyViewData resultViewData,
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
				// In and Out are copied as separate values, so a property can come through with
				// both set or neither set.
				resultViewData.In = sourceEntity.In;
				resultViewData.Out = sourceEntity.Out;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Type != null)
				{
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					// The type's name is read directly from Type, not through an Instance.
					resultViewData.TypeName = sourceEntity.Type.Name;
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Source ownership
				if (sourceEntity.FlowSpecification != null)
				{
					// The flow specification is checked before the block. For example, a property
					// with both reports the flow specification's id as its owner.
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

		/// <summary>
		/// Fills the same fields as CopyFromEntity, from a revision, but sets no OwnerEntityId.
		/// Neither the revision nor parentEntity supplies one here.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session,
			FlowSpecificationNodeFlowPropertyViewData resultViewData,
			object parentEntity,
			FlowPropertyRevision sourceEntity,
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
				resultViewData.In = sourceEntity.In;
				resultViewData.Out = sourceEntity.Out;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Type != null)
				{
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Name;
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}


		#endregion
	}

	#endregion
}
