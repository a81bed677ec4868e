/*
 * Maps a BlockAggregation, or a stored BlockAggregationRevision, to the compact view data that
 * shows the aggregation as a link between a container block and a part block, and writes edits
 * back. The read paths copy role names, cardinalities, composition, navigability, name, and the
 * ids of the container, part and stereotype. The entity read path also copies the owner id. For a
 * new link, it preselects the global stereotype named "BlockAggregation". CopyToEntity ignores
 * query-only data, falls back to that same stereotype when none is given, resolves every id to an
 * entity and saves. CreateEntity follows the same parent rules as the dialog service.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockAggregationLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<BlockAggregationLinkSemanticViewData, BlockAggregation, BlockAggregationRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockAggregationLinkSemanticViewData resultViewData, object parentEntity, BlockAggregation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			if (null == sourceEntity)
			{
                // For a new link, the stereotype id starts as the global "BlockAggregation"
                // stereotype. No name is set for it here.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAggregation"));
			}

            if (null != sourceEntity)
            {
                // PlmBlock.BlockAggregation

                resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
                resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
                resultViewData.PartRoleName = sourceEntity.PartRoleName;
                resultViewData.PartCardinality = sourceEntity.PartCardinality;
                resultViewData.IsComposition = sourceEntity.IsComposition;

                // PlmBlock.IElement
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.ContainerIsNavigable = sourceEntity.ContainerIsNavigable;

                if (null != sourceEntity.Container)
                {
                    resultViewData.ContainerId = EntityService.GetEntityId(session, sourceEntity.Container);
                }
                // For an existing aggregation with no stereotype, the id and name keep their
                // defaults. The global fallback applies only to new links.
                if (null != sourceEntity.Instance.StereoType)
                {
                    // PlmFoundation.IElement
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (null != sourceEntity.Part)
                {
                    resultViewData.PartId = EntityService.GetEntityId(session, sourceEntity.Part);
                }
                // The owner comes from ParentBlock. Aggregations attached through Instance.Parent
                // get no owner id here.
                if (null != sourceEntity.ParentBlock)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
                }
            }
            else if (null != parentEntity)
            {
                // New-link case: the supplied parent becomes the owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockAggregation targetEntity, BlockAggregationLinkSemanticViewData sourceViewData)
        {
            // Query-only view data returns before any field change or SaveOrUpdate, so the entity
            // is neither modified nor saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
			// The same default as the read path. It is also written back into the view data before
			// being resolved below.
			if (null == sourceViewData.StereoTypeId)
			{
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAggregation"));
			}

            // PlmBlock.BlockAggregation
            targetEntity.ContainerRoleName = sourceViewData.ContainerRoleName;
            targetEntity.ContainerCardinality = sourceViewData.ContainerCardinality;
            targetEntity.PartRoleName = sourceViewData.PartRoleName;
            targetEntity.PartCardinality = sourceViewData.PartCardinality;
            targetEntity.IsComposition = sourceViewData.IsComposition;

            // PlmBlock.IElement            
            targetEntity.Instance.Name = sourceViewData.Name;
            // Unlike the dialog service, every save here reassigns Container and Part from the ids
            // in the view data.
            targetEntity.Container = EntityService.QueryEntity<Block>(session, sourceViewData.ContainerId);
            targetEntity.Part = EntityService.QueryEntity<Block>(session, sourceViewData.PartId);

            // PlmFoundation.IElement            
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            targetEntity.ContainerIsNavigable = sourceViewData.ContainerIsNavigable;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Same rules as the dialog service. A Block parent becomes ParentBlock, an IElement parent
        /// becomes Instance.Parent, and any other type yields null.
        /// </summary>
        protected override BlockAggregation CreateEntity(RiaSession session, object parentEntity)
        {
			BlockAggregation result = null;
			if (parentEntity is Block)
			{
				var parentLinkEntity = (Block)parentEntity;
				result = new BlockAggregation(session);
				result.ParentBlock = parentLinkEntity;
			}
			else if (parentEntity is IElement)
			{
				var parentLinkEntity = (IElement)parentEntity;
				result = new BlockAggregation(session);
				result.Instance.Parent = parentLinkEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Retries with the wrapped instance. The result is null if that instance is
				// neither a Block nor an IElement.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
        /// <summary>
        /// Mirrors CopyFromEntity for a revision, but sets no owner id and applies no stereotype
        /// default. A null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockAggregationLinkSemanticViewData resultViewData, object parentEntity, BlockAggregationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (null != sourceEntity)
            {
                // PlmBlock.BlockAggregation

                resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
                resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
                resultViewData.PartRoleName = sourceEntity.PartRoleName;
                resultViewData.PartCardinality = sourceEntity.PartCardinality;
                resultViewData.IsComposition = sourceEntity.IsComposition;

                // PlmBlock.IElement
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.ContainerIsNavigable = sourceEntity.ContainerIsNavigable;

                if (null != sourceEntity.Container)
                {
                    resultViewData.ContainerId = EntityService.GetEntityId(session, sourceEntity.Container);
                }
                // A revision without a stereotype leaves StereoTypeId and StereoTypeName at their
                // defaults.
                if (null != sourceEntity.Instance.StereoType)
                {
                    // PlmFoundation.IElement
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (null != sourceEntity.Part)
                {
                    resultViewData.PartId = EntityService.GetEntityId(session, sourceEntity.Part);
                }
            }
        }
    }
}
