/*
 * Converts block diagram regions between stored entities, their revisions and
 * BlockDiagramRegionViewData, and back again. Reading copies the X, Y, DX and DY geometry and the
 * stereotype from the wrapped instance and passes the filtered lanes to ViewDataServiceFactory,
 * which converts each lane at the same depth. Writing fills in the global BlockDiagramRegion
 * stereotype when none is given, writes the geometry, and saves the region before its owned lane
 * list. New regions are attached to their parent diagram or element and start with an empty name
 * and that same global stereotype.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockDiagramRegionViewDataService : EntityAndRevisionViewDataServiceBase<BlockDiagramRegionViewData, BlockDiagramRegion, BlockDiagramRegionRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockDiagramRegionViewData resultViewData, object parentEntity, BlockDiagramRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Only a depth 1 call looks up grandchild counts; deeper calls pass null to the lane
            // factory.
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;
                // The stereotype is the only optional reference copied here; when it is absent,
                // its id and name are left unchanged.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The lane collection is filtered under the property name "BlockDiagramLanes" and
                // then converted through the lane view data service at the same depth.
                IEnumerable<BlockDiagramLane> blockDiagramLanes = GetItems(session, sourceEntity.BlockDiagramLanes, "BlockDiagramLanes", filter);
                resultViewData.BlockDiagramLanes = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramLaneViewData>(session, blockDiagramLanes, depth, filter, grandChildCounts);

                if (sourceEntity.BlockDiagram != null)
                {
                    // Owner is the containing diagram; a region with no diagram leaves
                    // OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // A null entity with a known parent still gets the parent's id as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Same copy as CopyFromEntity for a revision, but no OwnerEntityId is set, whatever
        /// parentEntity holds.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockDiagramRegionViewData resultViewData, object parentEntity, BlockDiagramRegionRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                IEnumerable<BlockDiagramLaneRevision> blockDiagramLanes = GetItems(session, sourceEntity.BlockDiagramLanes, "BlockDiagramLanes", filter);
                resultViewData.BlockDiagramLanes = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramLaneViewData>(session, blockDiagramLanes, depth, filter, grandChildCounts);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockDiagramRegion targetEntity, BlockDiagramRegionViewData sourceViewData)
        {
            // A view data without a stereotype id gets the global BlockDiagramRegion stereotype's
            // id. That id is written back into sourceViewData itself, so the caller's object also
            // holds the default afterwards.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(BlockDiagramRegion)));
            }
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.DX = sourceViewData.DX;
            // The stereotype is looked up from the id checked above, so a view data that came in
            // without one ends up pointing at the global default.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.DY = sourceViewData.DY;
            session.SaveOrUpdate(targetEntity);
            // Save list fields after the item is saved.
            ViewDataServiceFactory.SaveOwnedEntityList<BlockDiagramLane, BlockDiagramLaneViewData>(session, targetEntity, targetEntity.BlockDiagramLanes, sourceViewData.BlockDiagramLanes);
        }

        /// <summary>
        /// Builds the region through the two-argument overload, then sets an empty name and the
        /// global stereotype directly on the new object. sourceViewData is not read here, and if
        /// the other overload returns null, setting result.Name throws.
        /// </summary>
        protected override BlockDiagramRegion CreateEntity(RiaSession session, object parentEntity, BlockDiagramRegionViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockDiagramRegion));
            return result;
        }

        protected override BlockDiagramRegion CreateEntity(RiaSession session, object parentEntity)
        {
            // Checked in order: a BlockDiagram parent sets the back reference, an IElement parent
            // becomes the instance's Parent, and a domain wrapper is unwrapped.
            BlockDiagramRegion result = null;
            if (parentEntity is BlockDiagram)
            {
                BlockDiagram blockDiagram = parentEntity as BlockDiagram;
                result = new BlockDiagramRegion(session) { BlockDiagram = blockDiagram };

            }
            else if (parentEntity is IElement)
            {
                IElement instance = parentEntity as IElement;
                result = new BlockDiagramRegion(session) { Instance = { Parent = instance } };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Goes back through this override with the unwrapped instance.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the parent matches none of the branches; a null parent never gets here,
            // because GetType on it throws first.
            return result;
        }
    }
}
