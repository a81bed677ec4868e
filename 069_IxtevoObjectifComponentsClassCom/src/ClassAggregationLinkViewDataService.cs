/*
 * Converts a class aggregation link (a diagram edge with source, target and common class nodes,
 * label positions, anchors, waypoints and a stereotype) to and from its view data object, and
 * fills view data from a stored revision of the link. CopyFromEntity and CopyFromEntityRevision
 * copy the scalar display fields, turn node and diagram references into entity ids, and build
 * nested view data for the aggregation, the topmost shared part and three label views. Nested view
 * data is requested one level shallower than the caller's depth. CopyToEntity writes the fields
 * back, resolves ids into entities, inserts or updates the nested view data, and then saves the
 * link. The two CreateEntity overloads build a new link and attach it to a diagram or element
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using ClassEntityWrappersRevisions = Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using ClassViewDatas = Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using ClassEntityWrappers = Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Service that converts an instance of a domain entity to and from the corresponding view data object, and vice versa.
    /// </summary>
    public class ClassAggregationLinkViewDataService : RiaServices.EntityAndRevisionViewDataServiceBase<ClassViewDatas.ClassAggregationLinkViewData, ClassEntityWrappers.ClassAggregationLink, ClassEntityWrappersRevisions.ClassAggregationLinkRevision>
    {
        /// <summary>
        /// Updates an existing view data object from an existing domain entity.
        /// </summary>
        protected override void CopyFromEntity(RiaServices.RiaSession session, ClassViewDatas.ClassAggregationLinkViewData resultViewData,
            object parentEntity, ClassEntityWrappers.ClassAggregationLink sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Nested view data is requested one level shallower, clamped at zero. For example,
            // depth 2 gives children depth 1, and depth 0 gives 0 rather than -1.
            var depthOfChildren = Math.Max(0, depth - 1);
            // All three locals are just parentEntity. The null-entity branch passes them as the
            // parent for the aggregation, shared part and topmost label view data.
            object sourceEntityParent = parentEntity;
            object fromParentObject = parentEntity;
            object toParentObject = parentEntity;

            // With no entity, the stereotype id comes from the project's stereotype named
            // "ClassAggregationLink". This is the same name that CreateEntity assigns to new
            // links.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, session.GetProject().GetStereoTypeByName(session, "ClassAggregationLink"));
            }

            if (sourceEntity != null)
            {
                RiaServices.GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only fetched at depth 1, where children are queried at
                // depth 0. At any other depth null is passed to the nested queries.
                if (depth == 1)
                {
                    var childEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, childEntityId);
                }
                // The visibility flags, waypoints, label coordinates, anchors and join kind are
                // copied one to one from the wrapped Instance. CopyToEntity writes the same fields
                // back.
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
                // Each reference id is assigned only when the reference is non-null. Because this
                // updates an existing view data object, a null reference leaves the previous id in
                // place.
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.CommonClassNode != null)
                {
                    resultViewData.CommonClassNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.CommonClassNode);
                }
                if (sourceEntity.Aggregation != null)
                {
                    // Aggregation and shared part view data are queried at depthOfChildren and
                    // receive the grandchild counts computed above.
                    resultViewData.Aggregation = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationLinkSemanticViewData>(
                        session, sourceEntity.Aggregation, depthOfChildren, filter, grandChildCounts);
                }
                if (sourceEntity.TopmostAggrSharedPart != null)
                {
                    resultViewData.TopmostAggrSharedPart = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationSharedPartViewData>(
                        session, sourceEntity.TopmostAggrSharedPart, depthOfChildren, filter, grandChildCounts);
                }
                // The three label views are built from the link's own Instance at the caller's
                // full depth and with entityType, not at depthOfChildren.
                resultViewData.LinkTargetLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkTargetLabelViewData>(
                    session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.LinkSourceLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkSourceLabelViewData>(
                    session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.LinkEdgeLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkEdgeLabelViewData>(
                    session, sourceEntity.Instance, entityType, depth, filter);
                // TopmostLabelView is derived from the same shared part as TopmostAggrSharedPart,
                // so it is only set when a shared part exists.
                if (sourceEntity.TopmostAggrSharedPart != null)
                {
                    resultViewData.TopmostLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationTopMostLabelViewData>(
                        session, sourceEntity.TopmostAggrSharedPart, depthOfChildren, filter, grandChildCounts);
                }
                // The owner of an existing link is its class diagram.
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else
            {
                // For a link not yet created, the owner is the parent passed in, if there is one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
                }

                // With no entity to query, each of the six nested view data objects is initialised
                // from the parent instead.
                resultViewData.Aggregation = RiaServices.ViewDataServiceFactory.InitViewData<ClassViewDatas.ClassAggregationLinkSemanticViewData>(
                    session, sourceEntityParent, depthOfChildren, filter);
                resultViewData.TopmostAggrSharedPart = RiaServices.ViewDataServiceFactory.InitViewData<ClassViewDatas.ClassAggregationSharedPartViewData>(
                    session, fromParentObject, depthOfChildren, filter);
                resultViewData.LinkTargetLabelView = RiaServices.ViewDataServiceFactory.InitViewData<DiagramViewDatas.LinkTargetLabelViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.LinkSourceLabelView = RiaServices.ViewDataServiceFactory.InitViewData<DiagramViewDatas.LinkSourceLabelViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.LinkEdgeLabelView = RiaServices.ViewDataServiceFactory.InitViewData<DiagramViewDatas.LinkEdgeLabelViewData>(
                    session, parentEntity, entityType, depth, filter);
                resultViewData.TopmostLabelView = RiaServices.ViewDataServiceFactory.InitViewData<ClassViewDatas.ClassAggregationTopMostLabelViewData>(
                    session, toParentObject, depthOfChildren, filter);
            }
        }

        /// <summary>
        /// Updates an existing domain entity from an existing view data object.
        /// </summary>
        protected override void CopyToEntity(RiaServices.RiaSession session, ClassEntityWrappers.ClassAggregationLink targetEntity, ClassViewDatas.ClassAggregationLinkViewData sourceViewData)
        {
            // Only the fields below are written back. Stereotype and owner ids are not copied to
            // the entity here.
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
            targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
            targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;

            // Set SourceNode and TargetNode because lazy loading does not work:
            targetEntity.SourceNode = RiaServices.EntityService.QueryEntity<ClassEntityWrappers.ClassNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = RiaServices.EntityService.QueryEntity<ClassEntityWrappers.ClassNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
            targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            // CommonClassNode is resolved from its id on every call, like the source and target
            // nodes above.
            targetEntity.CommonClassNode = RiaServices.EntityService.QueryEntity<ClassEntityWrappers.ClassNode>(session, sourceViewData.CommonClassNodeId);
            // Three cases apply. A null view data clears the reference. A transient one is
            // inserted first, and the new entity is loaded by the returned id. A persisted one is
            // reloaded only if its id differs from the current reference, and its fields are then
            // updated.
            if (sourceViewData.Aggregation == null)
            {
                targetEntity.Aggregation = null;
            }
            else if (sourceViewData.Aggregation.IsTransient)
            {
                var aggregationId = RiaServices.ViewDataServiceFactory.InsertViewData(session, sourceViewData.Aggregation);
                targetEntity.Aggregation = RiaServices.EntityService.QueryEntity<Entities.IAggregation>(session, aggregationId);
            }
            else
            {
                // The ids are compared to avoid reloading the same entity. If the view data has
                // EntityId 42 and the current Aggregation also has id 42, the reference is kept
                // and only UpdateViewData runs.
                if (targetEntity.Aggregation == null || sourceViewData.Aggregation.EntityId != RiaServices.EntityService.GetEntityId(session, targetEntity.Aggregation))
                {
                    targetEntity.Aggregation = RiaServices.EntityService.QueryEntity<Entities.IAggregation>(session, sourceViewData.Aggregation.EntityId);
                }
                RiaServices.ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Aggregation);
            }

            if (sourceViewData.TopmostAggrSharedPart == null)
            {
                targetEntity.TopmostAggrSharedPart = null;
            }
            else if (sourceViewData.TopmostAggrSharedPart.IsTransient)
            {
                // A new shared part needs an owner. If none is given, the link itself becomes the
                // owner.
                if (sourceViewData.TopmostAggrSharedPart.OwnerEntityId == null)
                {
                    // The link must be saved before its id is read, because a transient link may
                    // not have an id yet. Reversing these two steps would give the shared part an
                    // unusable owner id.
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }
                    sourceViewData.TopmostAggrSharedPart.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, targetEntity);
                }
                // The shared part is inserted through its own view data service, and the resulting
                // entity is then loaded by id and assigned to the link.
                var topmostAggrSharedPartId = RiaServices.ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostAggrSharedPart);
                targetEntity.TopmostAggrSharedPart = RiaServices.EntityService.QueryEntity<ClassEntityWrappers.ClassAggregationSharedPart>(session, topmostAggrSharedPartId);
            }
            else
            {
                // This is the same reload-if-different rule as for Aggregation, using the shared
                // part's entity id.
                if (targetEntity.TopmostAggrSharedPart == null || sourceViewData.TopmostAggrSharedPart.EntityId != RiaServices.EntityService.GetEntityId(session, targetEntity.TopmostAggrSharedPart))
                {
                    targetEntity.TopmostAggrSharedPart =
                        RiaServices.EntityService.QueryEntity<ClassEntityWrappers.ClassAggregationSharedPart>(session, sourceViewData.TopmostAggrSharedPart.EntityId);
                }
                RiaServices.ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostAggrSharedPart);
            }
            // The link is persisted last, after all references and nested view data have been
            // resolved. This covers the case where it was already saved above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new instance of the appropriate domain entity for specified location and content.
        /// </summary>
        protected override ClassEntityWrappers.ClassAggregationLink CreateEntity(RiaServices.RiaSession session, object parentEntity, ClassViewDatas.ClassAggregationLinkViewData sourceViewData)
        {
            // Attaching the link to its parent is delegated to the parent-based overload; this
            // overload only adds the name and stereotype.
            ClassEntityWrappers.ClassAggregationLink entity = CreateEntity(session, parentEntity);

            // A new link starts with an empty name and the project's "ClassAggregationLink"
            // stereotype. CopyFromEntity reports the same stereotype for view data that has no
            // entity.
            entity.Name = string.Empty;
            entity.StereoType = session.GetProject().GetStereoTypeByName(session, "ClassAggregationLink");

            return entity;
        }

        /// <summary>
        /// Creates a new instance of the appropriate entity to be placed into specified container entity.
        /// </summary>
        protected override ClassEntityWrappers.ClassAggregationLink CreateEntity(RiaServices.RiaSession session, object parentEntity)
        {
            ClassEntityWrappers.ClassAggregationLink entity = null;
            // The parent type decides how the link is attached. A class diagram is set as
            // ClassDiagram, an element becomes Instance.Parent, and any other domain wrapper is
            // unwrapped and tried again.
            if (parentEntity is ClassEntityWrappers.ClassDiagram)
            {
                // The diagram case is checked before the generic wrapper case, so a ClassDiagram
                // parent is attached directly and never unwrapped.
                ClassEntityWrappers.ClassDiagram classDiagram = (ClassEntityWrappers.ClassDiagram)parentEntity;
                entity = new ClassEntityWrappers.ClassAggregationLink(session);
                entity.ClassDiagram = classDiagram;
            }
            else if (parentEntity is Entities.IElement)
            {
                Entities.IElement element = (Entities.IElement)parentEntity;
                entity = new ClassEntityWrappers.ClassAggregationLink(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped inner instance goes through the same checks. If it is an IElement,
                // it becomes the new link's Parent.
                entity = CreateEntity(session, ((RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // When the parent matches none of the cases, null is returned.
            return entity;
        }

        /// <summary>
        /// Updates an existing view data object from an existing domain entity revision.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaServices.RiaSession session, ClassViewDatas.ClassAggregationLinkViewData resultViewData,
            object parentEntity, ClassEntityWrappersRevisions.ClassAggregationLinkRevision sourceEntity, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // The depth rule here is the same as in CopyFromEntity; for example, depth 1 gives
            // children depth 0.
            var depthOfChildren = Math.Max(0, depth - 1);

            // There is no else branch. A null revision leaves resultViewData untouched, so no
            // defaults or owner id are set, unlike in CopyFromEntity.
            if (sourceEntity != null)
            {
                RiaServices.GrandChildCounts grandChildCounts = null;
                // As with live entities, grandchild counts are only fetched when depth is 1, using
                // the revision's own entity id.
                if (depth == 1)
                {
                    var childEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, childEntityId);
                }
                // The scalar fields are read from the revision's Instance in the same order and
                // with the same mapping as for a live link.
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
                // As in CopyFromEntity, ids are only overwritten when the revision holds the
                // reference, and otherwise keep their earlier values.
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.CommonClassNode != null)
                {
                    resultViewData.CommonClassNodeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.CommonClassNode);
                }
                if (sourceEntity.Aggregation != null)
                {
                    // Nested aggregation and shared part view data are queried from the revision's
                    // references at depthOfChildren.
                    resultViewData.Aggregation = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationLinkSemanticViewData>(
                        session, sourceEntity.Aggregation, depthOfChildren, filter, grandChildCounts);
                }
                if (sourceEntity.TopmostAggrSharedPart != null)
                {
                    resultViewData.TopmostAggrSharedPart = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationSharedPartViewData>(
                        session, sourceEntity.TopmostAggrSharedPart, depthOfChildren, filter, grandChildCounts);
                }
                // The label views use an overload without entityType, built from the revision's
                // Instance at full depth. No OwnerEntityId is set for a revision.
                resultViewData.LinkTargetLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkTargetLabelViewData>(
                    session, sourceEntity.Instance, depth, filter);
                resultViewData.LinkSourceLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkSourceLabelViewData>(
                    session, sourceEntity.Instance, depth, filter);
                resultViewData.LinkEdgeLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<DiagramViewDatas.LinkEdgeLabelViewData>(
                    session, sourceEntity.Instance, depth, filter);
                // As with live links, TopmostLabelView is only filled when the revision has a
                // topmost shared part.
                if (sourceEntity.TopmostAggrSharedPart != null)
                {
                    resultViewData.TopmostLabelView = RiaServices.ViewDataServiceFactory.QueryViewData<ClassViewDatas.ClassAggregationTopMostLabelViewData>(
                        session, sourceEntity.TopmostAggrSharedPart, depthOfChildren, filter, grandChildCounts);
                }
            }
        }
    }
}
