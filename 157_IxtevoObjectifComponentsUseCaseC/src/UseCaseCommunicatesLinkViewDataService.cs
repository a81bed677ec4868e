/*
 * Maps the communicates links between an actor node and a use case node on a use case diagram to
 * and from their view data, for live entities and for revisions. Reads copy the link's label
 * visibility, positions and anchors, waypoints, edge join kind, stereotype, end node ids and
 * owning diagram. They then fetch nested view data for the linked communicates relationship and
 * the three labels through ViewDataServiceFactory. Writes check the version, copy the same layout
 * fields back, resolve the end nodes and stereotype by id, insert, re-point or update the nested
 * relationship, and save the link last. CreateEntity attaches a new link to a diagram, an element
 * or a wrapped one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Live links are read and written, while revisions are only read, through
    /// CopyFromEntityRevision.
    /// </summary>
    public class UseCaseCommunicatesLinkViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseCommunicatesLinkViewData, UseCaseCommunicatesLink, UseCaseCommunicatesLinkRevision>
    {
        /// <summary>
        /// Order matters here. A UseCaseDiagram is matched before the broader IElement test, so a
        /// diagram parent sets UseCaseDiagram rather than Instance.Parent. A parent that matches no
        /// branch yields null.
        /// </summary>
        protected override UseCaseCommunicatesLink CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseCommunicatesLink entity = null;
            if (parentEntity is UseCaseDiagram)
            {
                UseCaseDiagram parentUseCaseDiagram = (UseCaseDiagram)parentEntity;
                entity = new UseCaseCommunicatesLink(session);
                entity.UseCaseDiagram = parentUseCaseDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new UseCaseCommunicatesLink(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        protected override void CopyFromEntity(RiaSession session, UseCaseCommunicatesLinkViewData resultViewData, object parentEntity,
            UseCaseCommunicatesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested relationship view data is loaded one level shallower, floored at zero:
            // depth 2 gives 1, while depth 1 and depth 0 both give 0. The label views below
            // receive the unreduced depth.
            int newDepth = Math.Max(0, depth - 1);
            // With no source entity, the stereotype defaults to the global one found by the name
            // UseCaseCommunicatesLink, so blank view data starts with that stereotype. An existing
            // link without a stereotype gets no such default.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "UseCaseCommunicatesLink"));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, and they are handed
                // to the nested relationship query; at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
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
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
#pragma warning disable 252, 253
                // When the link has no stereotype, StereoTypeId and StereoTypeName keep their
                // prior values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Each end id is set only if that end exists; a missing end leaves its id as it
                // was.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.CommunicatesRelationship != null)
                {
                    resultViewData.CommunicatesRelationship = ViewDataServiceFactory.QueryViewData<UseCaseCommunicatesLinkSingleSemanticViewData>(session, sourceEntity.CommunicatesRelationship, newDepth, filter, grandChildCounts);
                }
                // The label view data is built from the link's Instance, together with the
                // caller's entityType and depth.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // Blank view data takes its owner from the parent, and the nested relationship and
                // labels are initialised from that parent instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CommunicatesRelationship = ViewDataServiceFactory.InitViewData<UseCaseCommunicatesLinkSingleSemanticViewData>(session, parentEntity, newDepth, filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.LinkTargetLabelView = ViewDataServiceFactory.InitViewData<LinkTargetLabelViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.LinkSourceLabelView = ViewDataServiceFactory.InitViewData<LinkSourceLabelViewData>(session, parentEntity, entityType, depth, filter);
#pragma warning restore 252, 253
            }
        }

        protected override void CopyToEntity(RiaSession session, UseCaseCommunicatesLink targetEntity, UseCaseCommunicatesLinkViewData sourceViewData)
        {
            // The version check precedes every write, including the stereotype default, so a
            // conflict throws with the entity untouched.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Writes the default stereotype id onto the incoming view data itself, so the caller's
            // object also carries that id after this call.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "UseCaseCommunicatesLink"));
            }

            // The link's own Name is not taken from the view data; it is set to an empty string on
            // every save.
            targetEntity.Name = "";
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
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            // The ends are looked up by fixed types: the source id is queried as an ActorNode and
            // the target id as a UseCaseNode.
            targetEntity.SourceNode = EntityService.QueryEntity<ActorNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // There are three cases for the nested relationship. Null detaches it from the link. A
            // transient one is inserted first, and the link then points at the entity loaded from
            // the returned id. An existing one is re-pointed only when its id differs from the
            // current one, and it is always updated.
            if (sourceViewData.CommunicatesRelationship == null)
            {
                targetEntity.CommunicatesRelationship = null;
            }
            else if (sourceViewData.CommunicatesRelationship.IsTransient)
            {
                EntityId newCommunicatesRelationshipId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.CommunicatesRelationship);
                targetEntity.CommunicatesRelationship = EntityService.QueryEntity<ICommunicatesRelationship>(session, newCommunicatesRelationshipId);
            }
            else
            {
                // For example, when the link already points at the relationship with the matching
                // id, no query runs and only the update below is applied.
                if (targetEntity.CommunicatesRelationship == null || sourceViewData.CommunicatesRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.CommunicatesRelationship))
                {
                    targetEntity.CommunicatesRelationship = EntityService.QueryEntity<ICommunicatesRelationship>(session, sourceViewData.CommunicatesRelationship.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.CommunicatesRelationship);
            }
            // The link is saved last, after the nested relationship has been inserted or updated,
            // so it is stored with its final reference.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the same mapping as the existing-link branch of CopyFromEntity, with the same depth
        /// and grandchild-count rules. It sets no owner id, applies no default stereotype, does
        /// nothing when sourceEntity is null, and queries the labels without an entity type.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseCommunicatesLinkViewData resultViewData, object parentEntity,
            UseCaseCommunicatesLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild counts are keyed by the revision's own id, not by the id of
                    // the live link.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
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
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
#pragma warning disable 252, 253
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.CommunicatesRelationship != null)
                {
                    resultViewData.CommunicatesRelationship = ViewDataServiceFactory.QueryViewData<UseCaseCommunicatesLinkSingleSemanticViewData>(session, sourceEntity.CommunicatesRelationship, newDepth, filter, grandChildCounts);
                }
                // Label views for a revision use the overload without entityType, passing the
                // revision's Instance and the unreduced depth.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.LinkTargetLabelView = ViewDataServiceFactory.QueryViewData<LinkTargetLabelViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.LinkSourceLabelView = ViewDataServiceFactory.QueryViewData<LinkSourceLabelViewData>(session, sourceEntity.Instance, depth, filter);
#pragma warning restore 252, 253
            }
        }
    }
}
