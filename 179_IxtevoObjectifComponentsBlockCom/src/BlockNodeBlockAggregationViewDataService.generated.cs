/*
 * Fills view data for a block aggregation from either a live entity or one of its revisions,
 * through two overrides that the base service calls. Both overrides copy the part role name, the
 * cardinality and the stereotype hierarchy. They also copy the id and name of the stereotype and
 * of the server element when those references are set. Only the live-entity path fills the owner
 * id, either from the aggregation's parent block or, when no aggregation is passed, from the
 * parent entity the caller supplies.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Service class for class BlockAggregation.
	/// </summary>
	public class BlockNodeBlockAggregationViewDataService : EntityAndRevisionViewDataServiceBase<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeBlockAggregationViewData, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision>
	{
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeBlockAggregationViewData resultViewData, object parentEntity, BlockAggregation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            	// The hierarchy is resolved through the session before the main copy. It stays
            	// unset when either the aggregation or its stereotype is null.
            	if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
		
			if (sourceEntity != null)
			{
				
						resultViewData.PartRoleName = sourceEntity.PartRoleName;
					resultViewData.PartCardinality = sourceEntity.PartCardinality;
		// Stereotype and server element are optional references, and each id and name pair keeps
		// its default when its reference is null.
		if (sourceEntity.Instance.StereoType != null)
		{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
		}
		if (sourceEntity.Instance.ServerElement != null)
		{
			resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
		}

				// An aggregation without a parent block leaves OwnerEntityId unset, and the
				// parentEntity argument is not consulted in that case.
				if (sourceEntity.ParentBlock != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
					return;
				}
			}
			else if( parentEntity != null )
			{
				// With no source entity, the owner id comes from the parent the caller supplies,
				// so new view data can still carry its owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		/// <inheritdoc/>
		protected override void CopyFromEntityRevision(RiaSession session, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeBlockAggregationViewData resultViewData, object parentEntity, BlockAggregationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
            	if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}
		
			// Mirrors the live-entity copy but never sets OwnerEntityId, whatever parentEntity
			// holds.
			if (sourceEntity != null)
			{
				
						resultViewData.PartRoleName = sourceEntity.PartRoleName;
					resultViewData.PartCardinality = sourceEntity.PartCardinality;
		if (sourceEntity.Instance.StereoType != null)
		{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
		}
		if (sourceEntity.Instance.ServerElement != null)
		{
			resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			resultViewData.ServerElementName = sourceEntity.Instance.ServerElement.Name;
		}

			}
		}
	}
}
