/*
 * Converts package-merge links, and their stored revisions, to and from the view data a client
 * edits. Reading copies the link's layout fields and turns its stereotype and its three package
 * nodes into ids. It then queries the shared part and the merge semantics through
 * ViewDataServiceFactory one depth level lower, and the edge label at the same depth. With no
 * entity to read, it builds a blank template owned by the parent instead. Writing copies the same
 * fields back and turns the node ids into entities again. It then inserts, re-points or updates
 * each child before saving the link.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices;

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

public class PackageMergeLinkViewDataService : EntityAndRevisionViewDataServiceBase<PackageMergeLinkViewData, PackageMergeLink, PackageMergeLinkRevision>
{
    /// <summary>
    /// Fills resultViewData either from sourceEntity or, when that is null, as a template for a new
    /// link under parentEntity.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, PackageMergeLinkViewData resultViewData, object? parentEntity, PackageMergeLink? sourceEntity, Type entityType, int depth, IEnumerable<Filter>? filter)
    {
        // Children are built one level shallower, clamped at zero: depth 2 gives children depth 1,
        // and depth 0 gives 0 rather than -1.
        int childDepth = Math.Max(0, depth - 1);
        // Both aliases hold parentEntity unchanged. They are only used as the parents handed to
        // the two InitViewData calls in the template branch.
        object? localParentEntity = parentEntity;
        object? topDownParentEntity = parentEntity;

        if (sourceEntity is null)
        {
            // A template gets the global "PackageMergeLink" stereotype, the same one CreateEntity
            // stamps on a new link. A read entity instead takes its own stereotype below, if it
            // has one.
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PackageMergeLink"));
        }

        if (sourceEntity is not null)
        {
            GrandChildCounts? grandChildCounts = null;
            // Grandchild counts are fetched only when depth is 1, so the children queried at
            // childDepth 0 receive them. At any other depth null is passed on.
            if (depth == 1)
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId id = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = this.GetGrandChildCounts(session, id);
            }

            // These fourteen layout fields are copied one for one. CopyToEntity writes back the
            // same fourteen and CopyFromEntityRevision reads them too, so a new field must be
            // added in all three places.
            resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
            resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
            resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
            resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
            resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
            resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
            resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
            resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
            resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
            resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
            resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
            resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
            resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;

            // A missing stereotype leaves StereoTypeId and StereoTypeName at whatever
            // resultViewData already held.
            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            // An absent node leaves its id unset rather than cleared. CopyToEntity later resolves
            // whatever id comes back.
            if (sourceEntity.TargetNode is not null)
            {
                resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
            }
            if (sourceEntity.CommonPackageNode is not null)
            {
                resultViewData.CommonNodeId = EntityService.GetEntityId(session, sourceEntity.CommonPackageNode);
            }
            if (sourceEntity.SourceNode is not null)
            {
                resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
            }
            if (sourceEntity.TopmostMergeSharedPart is not null)
            {
                // The shared part is built at childDepth with the grandchild counts fetched above.
                resultViewData.TopmostMergeSharedPart = ViewDataServiceFactory.QueryViewData<PackageMergeLinkSharedPartViewData>(session, sourceEntity.TopmostMergeSharedPart, childDepth, filter, grandChildCounts);
            }

            if (sourceEntity.PackageMerge is not null)
            {
                resultViewData.PackageMerge = ViewDataServiceFactory.QueryViewData<PackageMergeLinkSingleSemanticViewData>(session, sourceEntity.PackageMerge, childDepth, filter, grandChildCounts);
            }

            // The edge label is built from the instance at the full depth and with entityType, not
            // at childDepth.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

            // OwnerEntityId is taken only from the owning diagram. A link whose parent is an
            // element leaves it unset here.
            if (sourceEntity.PackageDiagram is not null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                return;
            }
        }
        else
        {
            // A template is owned by the given parent's id. Without a parent, OwnerEntityId stays
            // unset.
            if (parentEntity is not null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // InitViewData builds empty children for the parent, because there is no entity to
            // query.
            resultViewData.TopmostMergeSharedPart = ViewDataServiceFactory.InitViewData<PackageMergeLinkSharedPartViewData>(session, localParentEntity, childDepth, filter);
            resultViewData.PackageMerge = ViewDataServiceFactory.InitViewData<PackageMergeLinkSingleSemanticViewData>(session, topDownParentEntity, childDepth, filter);
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);

        }
    }

    /// <summary>
    /// Writes the scalar fields and node references first, then resolves the two child objects, and
    /// saves the link last.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, PackageMergeLink targetEntity, PackageMergeLinkViewData sourceViewData)
    {
        targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
        targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
        targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
        targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
        targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
        targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
        targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
        targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
        targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
        targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
        // Each node reference is replaced by looking up the id carried in the view data.
        targetEntity.TargetNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.TargetNodeId);
        targetEntity.SourceNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.SourceNodeId);

        targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
        targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
        targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
        targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;

        targetEntity.CommonPackageNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.CommonNodeId);

        // Three cases: a null child clears the reference, a transient one is inserted as a new
        // entity, and a persisted one is re-pointed if needed and then updated.
        if (sourceViewData.TopmostMergeSharedPart is null)
        {
            targetEntity.TopmostMergeSharedPart = null;
        }
        else if (sourceViewData.TopmostMergeSharedPart.IsTransient == true)
        {
            // A new shared part with no owner is owned by this link. A transient link is saved
            // first so that it has an id to give.
            if (sourceViewData.TopmostMergeSharedPart.OwnerEntityId is null)
            {
                if (targetEntity.IsEntityTransient)
                {
                    session.Save(targetEntity);
                }
                sourceViewData.TopmostMergeSharedPart.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
            }

            // InsertViewData returns the new entity's id, which is loaded to attach the entity to
            // the link.
            Ixtevo.RiaFramework.RiaViewData.EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostMergeSharedPart);
            targetEntity.TopmostMergeSharedPart = EntityService.QueryEntity<PackageMergeSharedPart>(session, id);
        }
        else
        {
            // The link is re-pointed only when it has no shared part or points at a different id.
            // The child's view data is updated in either case.
            if (targetEntity.TopmostMergeSharedPart == null || sourceViewData.TopmostMergeSharedPart.EntityId != EntityService.GetEntityId(session, targetEntity.TopmostMergeSharedPart))
            {
                targetEntity.TopmostMergeSharedPart = EntityService.QueryEntity<PackageMergeSharedPart>(session, sourceViewData.TopmostMergeSharedPart.EntityId);
            }
            ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostMergeSharedPart);
        }

        // The merge semantics follow the same three cases as the shared part, but no owner id is
        // assigned before inserting.
        if (sourceViewData.PackageMerge is null)
        {
            targetEntity.PackageMerge = null;
        }
        else if (sourceViewData.PackageMerge.IsTransient == true)
        {
            Ixtevo.RiaFramework.RiaViewData.EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PackageMerge);
            targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, id);
        }
        else
        {
            if (targetEntity.PackageMerge == null || sourceViewData.PackageMerge.EntityId != EntityService.GetEntityId(session, targetEntity.PackageMerge))
            {
                targetEntity.PackageMerge = EntityService.QueryEntity<PackageMerge>(session, sourceViewData.PackageMerge.EntityId);
            }
            ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PackageMerge);
        }
        // The final save persists the link with every reference set above.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// With a parent, the parent-specific overload is tried first. If it returns null for an
    /// unsupported parent, or if no parent is given, the base creation is used.
    /// </summary>
    protected override PackageMergeLink CreateEntity(RiaSession session, object? parentEntity, PackageMergeLinkViewData sourceViewData)
    {
        // For example, a wrapper around a PackageDiagram is unwrapped by the overload and yields a
        // link whose PackageDiagram is set. A parent of any other type falls back to
        // base.CreateEntity.
        PackageMergeLink entity = (parentEntity is null ? null : this.CreateEntity(session, parentEntity)) ?? base.CreateEntity(session, parentEntity);

        // Every new link starts with an empty name and the global "PackageMergeLink" stereotype,
        // whichever path created it.
        entity.Name = string.Empty;
        entity.StereoType = session.GetGlobalStereoTypeByName("PackageMergeLink");

        return entity;
    }

    /// <summary>
    /// The parent decides where the link attaches: a diagram owns it directly, an element becomes
    /// its instance parent, and a wrapper is unwrapped and tried again. Any other parent yields
    /// null.
    /// </summary>
    protected override PackageMergeLink? CreateEntity(RiaSession session, object parentEntity)
    {
        PackageMergeLink? linkage = null;

        if (parentEntity is PackageDiagram diagram)
        {
            linkage = new PackageMergeLink(session);
            linkage.PackageDiagram = diagram;
        }
        else if (parentEntity is IElement node)
        {
            linkage = new PackageMergeLink(session);
            // A link parented by an element has no PackageDiagram, so CopyFromEntity will not set
            // OwnerEntityId for it.
            linkage.Instance.Parent = node;
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // The unwrapped instance goes through the same type checks again, so a wrapper inside
            // a wrapper is unwrapped repeatedly.
            linkage = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return linkage;
    }

    /// <summary>
    /// Mirrors the read path of CopyFromEntity for a revision, but a null revision leaves
    /// resultViewData untouched, with no template. OwnerEntityId is never set here.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, PackageMergeLinkViewData resultViewData, object? parentEntity, PackageMergeLinkRevision? sourceEntity, int depth, IEnumerable<Filter>? filter)
    {
        int childDepth = Math.Max(0, depth - 1);
        if (sourceEntity is not null)
        {
            GrandChildCounts? grandChildCounts = null;
            if (depth == 1)
            {
                // The grandchild counts are keyed by the revision's own id, not the live link's
                // id.
                Ixtevo.RiaFramework.RiaViewData.EntityId id = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = this.GetGrandChildCounts(session, id);
            }

            resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
            resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
            resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
            resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
            resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
            resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
            resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
            resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
            resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
            resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
            resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
            resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
            resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;

            if (sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            if (sourceEntity.TargetNode is not null)
            {
                resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
            }
            if (sourceEntity.CommonPackageNode is not null)
            {
                resultViewData.CommonNodeId = EntityService.GetEntityId(session, sourceEntity.CommonPackageNode);
            }
            if (sourceEntity.SourceNode is not null)
            {
                resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
            }
            if (sourceEntity.TopmostMergeSharedPart is not null)
            {
                resultViewData.TopmostMergeSharedPart = ViewDataServiceFactory.QueryViewData<PackageMergeLinkSharedPartViewData>(session, sourceEntity.TopmostMergeSharedPart, childDepth, filter, grandChildCounts);
            }

            if (sourceEntity.PackageMerge is not null)
            {
                resultViewData.PackageMerge = ViewDataServiceFactory.QueryViewData<PackageMergeLinkSingleSemanticViewData>(session, sourceEntity.PackageMerge, childDepth, filter, grandChildCounts);
            }
            // Unlike the entity path, the edge label query passes no entityType.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
        }
    }
}
