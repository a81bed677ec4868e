/*
 * Maps a ClassExtendsRelationshipLink, as drawn on a class diagram, to and from its view data.
 * This covers label visibility, label positions and anchors, waypoints, edge join kind,
 * stereotype, source and target node ids, owner and the nested relationship data. Besides the live
 * entity, it reads ClassExtendsRelationshipLinkRevision objects into the same view data shape.
 * Writing copies the layout fields back, resolves nodes by id, detaches, inserts or updates the
 * nested relationship and then persists the link. New links get an empty name and the project's
 * stereotype named ClassExtendsRelationshipLink, the same one a blank view data gets as its
 * default StereoTypeId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassDiagramClassExtendsRelationshipLinkViewDataService : EntityAndRevisionViewDataServiceBase<ClassDiagramClassExtendsRelationshipLinkViewData, ClassExtendsRelationshipLink, ClassExtendsRelationshipLinkRevision>
    {
        /// <summary>
        /// Kopiert die Entity-Daten in das ViewData-Objekt.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramClassExtendsRelationshipLinkViewData resultViewData, object parentEntity, ClassExtendsRelationshipLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth nach Unten durchreichen.
            int newDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;

            // Standard value setting.
            if (sourceEntity == null)
            {
                // With no stored link, the default StereoTypeId is the project's stereotype found
                // by the name ClassExtendsRelationshipLink. This matches what the three-argument
                // CreateEntity assigns to new entities, so a blank form and a newly created link
                // agree.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetProject().GetStereoTypeByName(session, "ClassExtendsRelationshipLink"));
            }

            if (sourceEntity != null)
            {
                // Grand counts.
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only for a depth-1 call and passed to the nested
                // relationship query; at other depths it receives null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Layout values are read from Instance and copied one to one. CopyToEntity and
                // CopyFromEntityRevision handle the same fourteen fields, so all three lists must
                // change together.
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                // Waypoints travel as a single string in both directions; its content is not
                // interpreted here.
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

                // When the link has a stereotype, its id and name are taken over. Without one,
                // both stay at the view data's defaults, since the default lookup above runs only
                // for a null source.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // Node ids are set only for ends that exist, so a missing node leaves its id
                // unset.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }


                // Child values.
                if (sourceEntity.ClassExtendsRelationship != null)
                {
                    // The nested relationship is read one level shallower. For example, depth 2
                    // gives newDepth 1, and depth 0 stays 0 because of Math.Max.
                    resultViewData.ClassExtendsRelationship = ViewDataServiceFactory.QueryViewData<ClassDiagramClassExtendsRelationshipLinkSemanticViewData>(session, sourceEntity.ClassExtendsRelationship, newDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ClassDiagram != null)
                {
                    // For a stored link the owner id comes from its ClassDiagram, not from
                    // parentEntity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // For a new link the owner is the parent supplied by the caller, and the
                    // nested relationship data is initialised for that same parent.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Child values.
                resultViewData.ClassExtendsRelationship = ViewDataServiceFactory.InitViewData<ClassDiagramClassExtendsRelationshipLinkSemanticViewData>(session, parent, newDepth, filter);
            }
        }


        /// <summary>
        /// Kopiert ViewData-Werte in die Datenbankobjekte.
        /// </summary>
        /// <param name="targetEntity">Datenbankobjekt.</param>
        /// <param name="sourceViewData">ViewData-Objekt.</param>
        protected override void CopyToEntity(RiaSession session, ClassExtendsRelationshipLink targetEntity, ClassDiagramClassExtendsRelationshipLinkViewData sourceViewData)
        {
            // Each layout value replaces the stored one as sent in the view data, mirroring the
            // fields read in CopyFromEntity.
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

            // Both ends are resolved as ClassNode entities from the ids in the view data, so
            // reconnecting an end means sending a different node id.
            targetEntity.SourceNode = EntityService.QueryEntity<ClassNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<ClassNode>(session, sourceViewData.TargetNodeId);

            // Child values.
            if (sourceViewData.ClassExtendsRelationship == null)
            {
                // A null nested relationship detaches it from the link without deleting it here.
                targetEntity.ClassExtendsRelationship = null;
            }
            else if (sourceViewData.ClassExtendsRelationship.IsTransient == true)
            {
                // A transient relationship is inserted through the factory and then loaded back by
                // its new id, so the link references the persisted entity.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ClassExtendsRelationship);
                targetEntity.ClassExtendsRelationship = EntityService.QueryEntity<ClassExtendsRelationship>(session, entityId);
            }
            else
            {
                // An existing relationship is re-queried only if the link has none or holds a
                // different id. Its nested data is then updated whether or not the reference
                // changed.
                if (targetEntity.ClassExtendsRelationship == null || sourceViewData.ClassExtendsRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ClassExtendsRelationship))
                    targetEntity.ClassExtendsRelationship = EntityService.QueryEntity<ClassExtendsRelationship>(session, sourceViewData.ClassExtendsRelationship.EntityId);

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ClassExtendsRelationship);
            }

            // The link is saved last, after nodes and the relationship reference are resolved.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Erstellt eine neue Entity mit Name und StereoType.
        /// </summary>
        protected override ClassExtendsRelationshipLink CreateEntity(RiaSession session, object parentEntity, ClassDiagramClassExtendsRelationshipLinkViewData sourceViewData)
        {
            // The entity is built with the two-argument overload and then given defaults. The
            // parent must be a ClassDiagram, an IElement or a wrapper of one, since otherwise that
            // overload returns null and the assignment below throws.
            ClassExtendsRelationshipLink entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // This uses the same stereotype name as the default in CopyFromEntity.
            entity.StereoType = session.GetProject().GetStereoTypeByName(session, "ClassExtendsRelationshipLink");

            return entity;
        }

        protected override ClassExtendsRelationshipLink CreateEntity(RiaSession session, object parentEntity)
        {
            ClassExtendsRelationshipLink entity = null;

            // A ClassDiagram parent is checked first and sets the diagram. An IElement parent
            // instead becomes the Parent of Instance.
            if (parentEntity is ClassDiagram)
            {
                ClassDiagram diagram = (ClassDiagram)parentEntity;
                entity = new ClassExtendsRelationshipLink(session);
                entity.ClassDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ClassExtendsRelationshipLink(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and resolved recursively; an unmatched type yields null,
                // and a null parentEntity throws at GetType().
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Kopiert die Entity-Daten in das ViewData-Objekt.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramClassExtendsRelationshipLinkViewData resultViewData, object parentEntity, ClassExtendsRelationshipLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Depth nach Unten durchreichen.
            int newDepth = Math.Max(0, depth - 1);

            // Reading a revision mirrors CopyFromEntity for a stored link, but it sets no
            // OwnerEntityId. For a null revision it does nothing, leaving the view data as given.
            if (sourceEntity != null)
            {
                // Grand counts.
                GrandChildCounts grandChildCounts = null;
                // As for live entities, grandchild counts are fetched only at depth 1, here using
                // the revision's entity id.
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

                // The stereotype id and name are taken from the revision's Instance only when it
                // has one.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // Node ids are copied only for the ends present in the revision.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }


                // Child values.
                if (sourceEntity.ClassExtendsRelationship != null)
                {
                    // The nested relationship is queried from the reference held by the revision
                    // at newDepth, with the depth-1 grandchild counts passed along.
                    resultViewData.ClassExtendsRelationship = ViewDataServiceFactory.QueryViewData<ClassDiagramClassExtendsRelationshipLinkSemanticViewData>(session, sourceEntity.ClassExtendsRelationship, newDepth, filter, grandChildCounts);
                }
            }
        }
    }
}
