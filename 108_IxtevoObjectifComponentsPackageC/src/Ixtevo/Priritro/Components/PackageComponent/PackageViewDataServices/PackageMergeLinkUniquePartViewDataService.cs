/*
 * Converts the unique end segments of package merge edges, and their revisions, into view data and
 * writes edited view data back. Besides the waypoints, a segment carries the label visibility,
 * position and anchor, a stereotype id, the id of the unique package node it reaches, and a nested
 * package merge semantic view data that is read one level shallower. Reading a part that does not
 * exist yet still yields a freshly initialised semantic view data. Writing inserts, rebinds or
 * clears the package merge according to the nested view data, and only then saves the part. The
 * owner id comes from the previous merge shared part or, for a part not yet created, from the
 * parent passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Priritro.Components.PackageComponent.PackageViewDataServices
{
    public class PackageMergeLinkUniquePartViewDataService : EntityAndRevisionViewDataServiceBase<PackageMergeLinkUniquePartViewData, PackageMergeUniquePart, PackageMergeUniquePartRevision> 
    {
        protected override void CopyFromEntity(RiaSession session, PackageMergeLinkUniquePartViewData resultViewData, object parentEntity, PackageMergeUniquePart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested merge semantic is read one level shallower, floored at zero: depth 2
            // gives 1, and depth 1 or 0 gives 0.
            int nextdepth = Math.Max(0, depth - 1);
            object nextparententity = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts exist only at depth 1 and are passed on to the nested merge
                // query; at any other depth null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
                // The stereotype, node and merge are optional references, each mapped only when
                // set; otherwise the view data field keeps its prior value.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
                if (sourceEntity.UniquePackageNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniquePackageNode);
                }
                if (sourceEntity.PackageMerge != null)
                {
                    resultViewData.PackageMerge = ViewDataServiceFactory.QueryViewData<PackageMergeLinkUniqueSemanticViewData>(session, sourceEntity.PackageMerge, nextdepth, filter, grandChildCounts);
                }
                // Only a previous merge shared part supplies the owner id here; no other reference
                // is consulted.
                if (sourceEntity.PreviousMergeSharedPart != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousMergeSharedPart);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A part not yet created still receives an initialised merge semantic view data
                // built against the parent entity, so the new part's view data already carries a
                // semantic to fill in.
                resultViewData.PackageMerge = ViewDataServiceFactory.InitViewData<PackageMergeLinkUniqueSemanticViewData>(session, nextparententity, nextdepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PackageMergeUniquePart targetEntity, PackageMergeLinkUniquePartViewData sourceViewData)
        {
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
			targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
			targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
			targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;
            // The node is looked up again by the view data's id on every save, replacing whatever
            // node reference the part held before.
            targetEntity.UniquePackageNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.UniqueNodeId);


            // A null nested view data detaches the package merge from the part.
            if (sourceViewData.PackageMerge == null)
            {
                targetEntity.PackageMerge = null;
            }
            else
            {
                // A transient semantic is inserted first, and the entity created for it is then
                // loaded by the returned id and attached.
                if (sourceViewData.PackageMerge.IsTransient)
                {
                    var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PackageMerge);
                    targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, id);
                }
                else
                {
                    // A persistent semantic is reattached only when the part has none or the ids
                    // differ. For example, a current merge id 7 against a view data id 9 loads
                    // entity 9. The view data is then written into the attached merge in both
                    // cases.
                    if (targetEntity.PackageMerge == null || sourceViewData.PackageMerge.EntityId != EntityService.GetEntityId(session, targetEntity.PackageMerge))
                    {
                        targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, sourceViewData.PackageMerge.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PackageMerge);
                }
            }

            // Unlike the shared part service, saving comes last here, after the node and merge
            // references have been set.
            session.SaveOrUpdate(targetEntity);
            
        }

        protected override PackageMergeUniquePart CreateEntity(RiaSession session, object parentEntity, PackageMergeLinkUniquePartViewData sourceViewData)
        {
            var result = this.CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            // Unique parts also get an empty name and the global "PackageMergeLink" stereotype.
            result.StereoType = session.GetGlobalStereoTypeByName("PackageMergeLink");
            return result;
        }

        protected override PackageMergeUniquePart CreateEntity(RiaSession session, object parentEntity)
        {
            PackageMergeUniquePart newEntity = null;

            // Accepted parents are a merge shared part, any shared edge part, any element, or a
            // wrapper of one of these. There is no branch for a merge link or a diagram edge.
            if (parentEntity is PackageMergeSharedPart)
            {
                var parent = (PackageMergeSharedPart)parentEntity;

                newEntity = new PackageMergeUniquePart(session);
                newEntity.PreviousMergeSharedPart = parent;
            }
            else if (parentEntity is IAbstractSharedEdgePart)
            {
                var parent = (IAbstractSharedEdgePart)parentEntity;

                newEntity = new PackageMergeUniquePart(session);
                newEntity.Instance.PreviousSharedPart = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;

                newEntity = new PackageMergeUniquePart(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the parent matched none of the tested types.
            return newEntity;
        }


        /// <summary>
        /// Mirrors CopyFromEntity for a revision. It sets no owner id, and when the revision is
        /// null it adds no initialised merge semantic.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageMergeLinkUniquePartViewData resultViewData, object parentEntity, PackageMergeUniquePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextdepth = Math.Max(0, depth - 1);
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
				resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
				resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
				resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
				if (sourceEntity.UniquePackageNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniquePackageNode);
                }
                if (sourceEntity.PackageMerge != null)
                {
                    resultViewData.PackageMerge = ViewDataServiceFactory.QueryViewData<PackageMergeLinkUniqueSemanticViewData>(session, sourceEntity.PackageMerge, nextdepth, filter, grandChildCounts);
                }
			}
        }
    }
}
