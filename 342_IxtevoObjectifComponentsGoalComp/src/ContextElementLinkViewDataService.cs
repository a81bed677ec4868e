/*
 * Two services move ContextElementLink diagram edges between stored entities (or their revisions)
 * and objects sent to the client. The view data service carries the edge layout (label visibility,
 * positions and anchors, waypoints, join kind), stereotype, source and target node ids, owner, an
 * edge-label view and a nested ContextElementRelationship view. The dialog service carries only
 * the nested relationship, as SemanticElement, and the owner. On reads, a depth of 1 makes the
 * link compute grand child counts and hand them to the nested relationship query, which runs one
 * level shallower. On writes, the nested relationship is inserted, re-pointed or updated first,
 * and then the link itself is saved.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Encapsulates ContextElementLink instances for client display (DVCM).
    /// </summary>
    public class ContextElementLinkViewDataService
        : EntityAndRevisionViewDataServiceBase<ContextElementLinkViewData, ContextElementLink, ContextElementLinkRevision>
    {
        /// <summary>
        /// Called to copy an entity into a link view data object.
        /// </summary>
        /// <param name="session"> The current session. </param>
        /// <param name="resultViewData"> The view data that must be filled. </param>
        /// <param name="parentEntity"> The parent entity. </param>
        /// <param name="sourceEntity"> The entity to copy in the link view data
        /// object. </param>
        /// <param name="entityType">Entity type of the given entity.</param>
        /// <param name="depth">Depth of the element tree that has to be query. The zero depth should only
        /// query the name of the given entity.</param>
        /// <param name="filter">The filter to restrict the query results.</param>
        protected override void CopyFromEntity(
            RiaSession session,
            ContextElementLinkViewData resultViewData,
            object parentEntity,
            ContextElementLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {

            // The nested relationship is queried one level shallower, clamped at zero: depth 2
            // gives 1, while depth 1 and depth 0 both give 0. The edge-label view below still
            // receives the full depth.
            int internDepth = Math.Max(0, depth - 1);

            // This is only an alias for parentEntity; in the new-link branch it becomes the parent
            // that the empty relationship view is initialised against.
            object internParent = parentEntity;

            // A new link with no source entity gets the global "ContextElementLink" stereotype id up
            // front, the same one saving falls back to; this block only fills the
            // view data.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session,
                session.GetGlobalStereoTypeByName("ContextElementLink"));
            }

            if (sourceEntity != null)
            {
                // Calculation of grand child counts must be done here,
                // because the results have to be written to the parent view data,
                // and not to the child view data
                GrandChildCounts grandChildCounts = null;
                // Counts are computed only when depth is exactly 1, from the link's own id. For
                // example, depth 1 queries the relationship at depth 0 with these counts, while
                // depth 2 passes null counts and queries at depth 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Every layout value is read from sourceEntity.Instance, the wrapped element,
                // rather than from the link wrapper. CopyToEntity writes the same fields back to
                // the same place, so the two lists must stay in step.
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

                // The optional references below are copied only when present; a missing
                // stereotype, node or relationship leaves the matching view data field untouched
                // instead of clearing it.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.PlannedSystemNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.PlannedSystemNode);
                }
                if (sourceEntity.SystemContextElementNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextElementNode);
                }
                if (sourceEntity.ContextRelationship != null)
                {
                    // Query the child context relationship here!
                    // otherwise the grand child counts cannot be calculated in the derived service
                    resultViewData.ContextRelationship = ViewDataServiceFactory.QueryViewData<ContextElementRelationshipViewData>(
                    session, sourceEntity.ContextRelationship, internDepth, filter, grandChildCounts);
                }

                // This query does not depend on ContextRelationship and uses the full depth and
                // the entityType overload, unlike the revision path further down.
                resultViewData.LinkEdgeLabelView =  ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(
                    session, sourceEntity.Instance, entityType, depth, filter);

                // The owner is taken only from SystemContextDiagram; when that reference is null,
                // OwnerEntityId is not set here.
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }

            }
            else
            {
                // For a link that does not exist yet, the owner is the parent passed in, and both
                // nested views are initialised rather than queried, because there is no stored
                // relationship or label to read.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.ContextRelationship =
                   ViewDataServiceFactory.InitViewData<ContextElementRelationshipViewData>(
                   session, internParent, internDepth, filter);
                resultViewData.LinkEdgeLabelView =
                    ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(
                    session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ContextElementLink targetEntity, ContextElementLinkViewData sourceViewData)
        {
            // The default stereotype is written into the view data object itself, so the lookup at
            // the stereotype assignment below always receives an id and the caller's object keeps
            // the default afterwards.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session,
                session.GetGlobalStereoTypeByName("ContextElementLink"));
            }

            // The link's own Name is reset to an empty string on every save, whatever the client
            // sent.
            targetEntity.Name = String.Empty;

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
            // Both node references are resolved again from the ids on every save, and whatever
            // QueryEntity returns for each id replaces the current reference.
            targetEntity.SystemContextElementNode = EntityService.QueryEntity<SystemContextElementNode>(session, sourceViewData.SourceNodeId);
            targetEntity.PlannedSystemNode = EntityService.QueryEntity<PlannedSystemNode>(session, sourceViewData.TargetNodeId);

            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // There are three cases. A null nested view detaches the relationship. A transient one
            // is inserted and then attached. A persisted one is attached if it differs and is then
            // updated.
            if (sourceViewData.ContextRelationship == null)
            {
                targetEntity.ContextRelationship = null;
            }
            else if (sourceViewData.ContextRelationship.IsTransient)
            {
                // The insert must come first, because the new relationship's id exists only after
                // InsertViewData returns it; the id is then used to load the entity and attach it.
                EntityId contextElementRelationShipId =
                   ViewDataServiceFactory.InsertViewData(session, sourceViewData.ContextRelationship);
                targetEntity.ContextRelationship = EntityService.QueryEntity<ContextElementRelationship>(session, contextElementRelationShipId);
            }
            else
            {
                // The link is re-pointed only when it has no relationship or the ids differ. For
                // example, if the link holds relationship A and the view carries B, the link
                // switches to B, and B is then updated.
                if ((targetEntity.ContextRelationship == null)
                || (sourceViewData.ContextRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ContextRelationship)))
                {
                    targetEntity.ContextRelationship =
                        EntityService.QueryEntity<ContextElementRelationship>(session, sourceViewData.ContextRelationship.EntityId);
                }

                // This update runs even when the link keeps the same relationship, so edits made
                // to the nested relationship view are stored in every persisted case.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ContextRelationship);

            }

            // The link is saved last, after any nested insert or update, so it is stored referring
            // to the relationship chosen above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The link is attached by parent type, checked in this order: a SystemContextDiagram
        /// becomes the link's diagram, and any other IElement becomes the Instance parent. A domain
        /// wrapper is unwrapped with GetInstance and tested again recursively. Any other parent
        /// yields null.
        /// </summary>
        protected override ContextElementLink CreateEntity(RiaSession session, object parentEntity)
        {
            ContextElementLink result = null;
            if (parentEntity is SystemContextDiagram)
            {
                SystemContextDiagram diagramElement = (SystemContextDiagram)parentEntity;
                result = new ContextElementLink(session);
                result.SystemContextDiagram = diagramElement;

            }
            else if (parentEntity is IElement)
            {
                IElement element =(IElement)parentEntity;
                result = new ContextElementLink(session);
                result.Instance.Parent = element;

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// This is the read path for a stored revision. A null revision leaves the view data
        /// untouched; no owner is set, and the label view uses the overload without entityType.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ContextElementLinkViewData resultViewData, object parentEntity, ContextElementLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {

            // The same clamped depth-minus-one rule applies: depth 1 or 0 queries the nested
            // relationship revision at depth 0.
            int internDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Calculation of grand child counts must be done here,
                // because the results have to be written to the parent view data,
                // and not to the child view data
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // Counts are keyed by the revision's id and are computed only at depth 1, for
                    // the same reason given for entities.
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

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.PlannedSystemNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.PlannedSystemNode);
                }
                if (sourceEntity.SystemContextElementNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SystemContextElementNode);
                }
                if (sourceEntity.ContextRelationship != null)
                {
                    // Query the child context relationship here!
                    // otherwise the grand child counts cannot be calculated in the derived service
                    resultViewData.ContextRelationship = ViewDataServiceFactory.QueryViewData<ContextElementRelationshipViewData>(
                        session, sourceEntity.ContextRelationship, internDepth, filter, grandChildCounts);
                }

                // Unlike the entity path, no entityType is passed here, so the label view goes
                // through the four-argument query.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(
                    session, sourceEntity.Instance, depth, filter);
            }
        }


    }


    /// <summary>
    /// Encapsulates ContextElementLink instances for Dialog display (DVCM).
    /// </summary>
    public class ContextElementLinkDialogDataService
        : EntityViewDataServiceBase<ContextElementLinkDialogData, ContextElementLink>

    {
        /// <summary>
        /// Called to copy an entity into a ContextElementLink view data object.
        /// </summary>
        /// <param name="session"> The current session. </param>
        /// <param name="resultViewData"> The view data that must be filled. </param>
        /// <param name="parentEntity"> The parent entity. </param>
        /// <param name="sourceEntity"> The entity to copy in the ContextElementLink view data
        /// object. </param>
        /// <param name="entityType">Entity type of the given entity.</param>
        /// <param name="depth">Depth of the element tree that has to be query. The zero depth should only
        /// query the name of the given entity.</param>
        /// <param name="filter">The filter to restrict the query results.</param>
        protected override void CopyFromEntity(
            RiaSession session,
            ContextElementLinkDialogData resultViewData,
            object parentEntity,
            ContextElementLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The nested relationship dialog data is queried one level shallower, clamped at zero,
            // exactly as in the view data service.
            int internDepth = Math.Max(0, depth - 1);

            object internParent = parentEntity;

            if (sourceEntity != null)
            {
                // Calculation of grand child counts must be done here,
                // because the results have to be written to the parent view data,
                // and not to the child view data
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }


                // Only the relationship, exposed as SemanticElement, and the owner are filled; the
                // dialog data gets no layout, stereotype or node ids.
                if (sourceEntity.ContextRelationship != null)
                {
                    // Query the child context relationship here!
                    // otherwise the grand child counts cannot be calculated in the derived service
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ContextElementRelationshipDialogData>(
                        session, sourceEntity.ContextRelationship, internDepth, filter, grandChildCounts);
                }
                if (sourceEntity.SystemContextDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }

            }
            else
            {
                // For a new link, the owner is the given parent, and an empty relationship dialog
                // is initialised against that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement =
                   ViewDataServiceFactory.InitViewData<ContextElementRelationshipDialogData>(
                   session, internParent, internDepth, filter);
            }
        }


        protected override void CopyToEntity(RiaSession session, ContextElementLink targetEntity, ContextElementLinkDialogData sourceViewData)
        {
            // Saving a dialog touches only the relationship reference. The stereotype, name,
            // layout and node references of the link are left as they are before SaveOrUpdate.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.ContextRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // The transient relationship is inserted first so that its new id can be used to
                // load and attach it.
                EntityId contextElementRelationShipId =
                   ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.ContextRelationship = EntityService.QueryEntity<ContextElementRelationship>(session, contextElementRelationShipId);
            }
            else
            {
                // The link switches relationships only if it has none or the ids differ; the
                // relationship is then updated in either case.
                if ((targetEntity.ContextRelationship == null)
                || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ContextRelationship)))
                {
                    targetEntity.ContextRelationship =
                        EntityService.QueryEntity<ContextElementRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            // The link is saved after the nested insert or update has run.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The same parent dispatch applies as in the view data service. A diagram parent sets
        /// SystemContextDiagram, an IElement parent sets Instance.Parent, a wrapper is unwrapped
        /// and tried again, and anything else returns null.
        /// </summary>
        protected override ContextElementLink CreateEntity(RiaSession session, object parentEntity)
        {
            ContextElementLink result = null;
            if (parentEntity is SystemContextDiagram)
            {
                SystemContextDiagram diagramElement = (SystemContextDiagram)parentEntity;
                result = new ContextElementLink(session);
                result.SystemContextDiagram = diagramElement;

            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                result = new ContextElementLink(session);
                result.Instance.Parent = element;

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

    }

}
