/*
 * Maps block diagram lanes in both directions between stored entities, their revisions and
 * BlockDiagramLaneViewData. Reading copies orientation, start, width and name from the wrapped
 * instance, turns the package and stereotype into ids plus names, and hands the filtered lane node
 * references to ViewDataServiceFactory at the same depth, so each child is converted by its own
 * service. Writing sets the same fields, looks the ids back up as entities, and saves the lane
 * before its owned node reference list. CreateEntity builds a new lane and attaches it to the
 * parent the caller passes in.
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
    public class BlockDiagramLaneViewDataService : EntityAndRevisionViewDataServiceBase<BlockDiagramLaneViewData, BlockDiagramLane, BlockDiagramLaneRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockDiagramLaneViewData resultViewData, object parentEntity, BlockDiagramLane sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Stays null unless depth is 1, so grandchild counts are looked up only for the
            // outermost lane, and nested conversions pass null to the factory.
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                // Orientation, start, width and name are read from the wrapped Instance, not from
                // the lane wrapper itself.
                resultViewData.Orientation = sourceEntity.Instance.Orientation;
                resultViewData.Start = sourceEntity.Instance.Start;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Name = sourceEntity.Instance.Name;
                // Package and stereotype are optional; when either is absent, its id and name
                // properties are not touched and keep whatever the view data already held.
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // GetItems gets the property name together with the filter list, so which
                // references come back depends on both; the same depth and filter then go on to
                // the factory for each child.
                IEnumerable<BlockDiagramLaneNodeReference> laneNodeReferences = GetItems(session, sourceEntity.LaneNodeReferences, "LaneNodeReferences", filter);
                resultViewData.LaneNodeReferences = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramLaneNodeReferenceViewData>(session, laneNodeReferences, depth, filter, grandChildCounts);

                // OwnerEntityId comes from the owning region; a lane with no region leaves it
                // unset.
                if (sourceEntity.BlockDiagramRegion != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagramRegion);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity but a known parent, only the owner id is filled in, so the view
                // data still records the parent it belongs to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Does the same as CopyFromEntity for a revision, except that OwnerEntityId is never set
        /// here, even when parentEntity is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockDiagramLaneViewData resultViewData, object parentEntity, BlockDiagramLaneRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Orientation = sourceEntity.Instance.Orientation;
                resultViewData.Start = sourceEntity.Instance.Start;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                IEnumerable<BlockDiagramLaneNodeReferenceRevision> laneNodeReferences = GetItems(session, sourceEntity.LaneNodeReferences, "LaneNodeReferences", filter);
                resultViewData.LaneNodeReferences = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramLaneNodeReferenceViewData>(session, laneNodeReferences, depth, filter, grandChildCounts);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockDiagramLane targetEntity, BlockDiagramLaneViewData sourceViewData)
        {
            targetEntity.Instance.Orientation = sourceViewData.Orientation;
            targetEntity.Instance.Start = sourceViewData.Start;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.Name = sourceViewData.Name;
            // Both lookups run every time, so whatever QueryEntity returns for the given id,
            // including for a null id, replaces the previous package or stereotype.
            targetEntity.Package = EntityService.QueryEntity<IPackage>(session, sourceViewData.PackageId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
            // Save list fields after the item is saved.
            ViewDataServiceFactory.SaveOwnedEntityList<BlockDiagramLaneNodeReference, BlockDiagramLaneNodeReferenceViewData>(session, targetEntity, targetEntity.LaneNodeReferences, sourceViewData.LaneNodeReferences);
        }

        protected override BlockDiagramLane CreateEntity(RiaSession session, object parentEntity)
        {
            // The checks run in order: a region parent sets the lane's back reference, an IElement
            // parent becomes the instance's Parent, and a domain wrapper is unwrapped and tried
            // again. Any other parent gives null.
            BlockDiagramLane result = null;
            if (parentEntity is BlockDiagramRegion)
            {
                BlockDiagramRegion blockDiagramRegion = parentEntity as BlockDiagramRegion;
                result = new BlockDiagramLane(session) { BlockDiagramRegion = blockDiagramRegion };

            }
            else if (parentEntity is IElement)
            {
                IElement instance = parentEntity as IElement;
                result = new BlockDiagramLane(session) { Instance = { Parent = instance } };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion goes on until the unwrapped object matches one of the first two
                // branches or none of the three; a null parent, or an unwrap that returns null,
                // reaches GetType and throws NullReferenceException.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
