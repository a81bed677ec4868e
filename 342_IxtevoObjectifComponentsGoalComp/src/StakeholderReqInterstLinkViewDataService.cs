/*
 * Maps a stakeholder-requirement-interest link, live or as a revision, to and from the view data a
 * diagram uses to draw it as an edge. The reading methods copy label visibility, positions,
 * anchors, waypoints and join kind, turn referenced nodes, stereotype and owner diagram into ids,
 * and load the nested relationship and edge-label view data through ViewDataServiceFactory.
 * CopyToEntity reverses this, resolving ids back to entities, and CreateEntity attaches a new link
 * to its parent. LoadExtendingEntities supplies the links of a requirements diagram, or of its
 * revision, as additional edges of the diagram window.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class StakeholderReqInterstLinkViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderReqInterstLinkViewData, StakeholderReqInterestLink, StakeholderReqInterestLinkRevision>
    {
        /// <summary>
        /// Copies the viewdata entity from the given entity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderReqInterstLinkViewData resultViewData, object parentEntity, StakeholderReqInterestLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested relationship data loads one level shallower, never below zero: depth 2 gives
            // 1, depth 1 and 0 give 0.
            var childDepth = Math.Max(0, depth - 1);
            object ownerEntity = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Only at depth 1, where the relationship is queried at depth 0, are grandchild
                // counts fetched and passed on; at other depths null goes with the query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                // These layout values are written back one for one in CopyToEntity, so a field
                // added here needs a matching line there.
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
                // A missing target, stereotype or source node leaves the matching id unset on the
                // view data.
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    // The name is for display only; CopyToEntity restores the stereotype from
                    // StereoTypeId alone.
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // SourceNodeId comes from the stakeholder node, while TargetNodeId comes from the
                // instance's generic target.
                if (sourceEntity.StakeholderNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.StakeholderNode);
                }

                if (sourceEntity.StakeholderReqInterestRelationship != null)
                {
                    // A link without a relationship leaves this property unset.
                    resultViewData.StakeholderReqInterestRelationship = ViewDataServiceFactory.QueryViewData<StakeholderReqInterestRelationshipViewData>(session, sourceEntity.StakeholderReqInterestRelationship, childDepth, filter, grandChildCounts);
                }

                // The edge label is read from the link's underlying instance at the same depth as
                // the link, not at childDepth.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.RequirementsDiagram != null)
                {
                    // The owner id is the diagram holding the link, which can differ from
                    // parentEntity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                // With no source entity a new link is being set up: owner from the parent when
                // given, and empty relationship and edge-label view data initialised under that
                // parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.StakeholderReqInterestRelationship = ViewDataServiceFactory.InitViewData<StakeholderReqInterestRelationshipViewData>(session, ownerEntity, childDepth, filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Copies the entity from the given RiaViewData object.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StakeholderReqInterestLink targetEntity, StakeholderReqInterstLinkViewData sourceViewData)
        {
            // A link without a stereotype gets the global one looked up by name; its id is written
            // into the incoming view data, so the caller's object changes too.
            if (sourceViewData.StereoTypeId == null)
            {
                var type = session.GetGlobalStereoTypeByName("StakeholderReqInterestLink");
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, type);
            }

            // The link's name is set to an empty string on every save, whatever it held before.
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
            // Source node, stereotype and target are reloaded from their ids on every save, so the
            // ids in the view data alone decide these three references.
            targetEntity.StakeholderNode = EntityService.QueryEntity<StakeholderNode>(session, sourceViewData.SourceNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
            // Null relationship view data detaches the relationship from the link.
            if (sourceViewData.StakeholderReqInterestRelationship == null)
            {
                targetEntity.StakeholderReqInterestRelationship = null;
            }
            else if (sourceViewData.StakeholderReqInterestRelationship.IsTransient)
            {
                // A transient relationship is inserted first to obtain an id, then the entity with
                // that id is attached.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StakeholderReqInterestRelationship);
                targetEntity.StakeholderReqInterestRelationship = EntityService.QueryEntity<StakeholderReqInterestRelationship>(session, entityId);
            }
            else
            {
                // An existing relationship is reloaded only when the link holds none or a
                // different one; its own field edits are always saved by UpdateViewData.
                if (targetEntity.StakeholderReqInterestRelationship == null || sourceViewData.StakeholderReqInterestRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.StakeholderReqInterestRelationship))
                {
                    targetEntity.StakeholderReqInterestRelationship = EntityService.QueryEntity<StakeholderReqInterestRelationship>(session, sourceViewData.StakeholderReqInterestRelationship.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StakeholderReqInterestRelationship);
            }

            // Saving comes after every reference is resolved, including a newly inserted
            // relationship.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates an entity of the service's entity type within the given parent entity using the given RiaSession.
        /// </summary>
        protected override StakeholderReqInterestLink CreateEntity(RiaSession session, object parentEntity)
        {
            StakeholderReqInterestLink result = null;

            // For diagrams
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // A requirements diagram, recognised by full type name, becomes the owner wrapper
                // of the link.
                var parentEntityWrapper = (AbstractDomainEntityWrapper)parentEntity;
                result = new StakeholderReqInterestLink(session);
                result.SetOwnerWrapper(parentEntityWrapper);
            }
            else if (parentEntity is IElement)
            {
                // An element parent becomes the parent of the link's underlying instance.
                var parentElement = (IElement)parentEntity;
                result = new StakeholderReqInterestLink(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Other wrappers are unwrapped and the method recurses on their instance.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null is returned when the parent matches none of the branches.
            return result;
        }

        /// <summary>
        /// Loads entities that extend a parent entity for a given extensionpoint.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Both blocks match by full type names and require the "AdditionalEdges" extension
            // point; a parent has one type name, so at most one block yields entries. Results are
            // produced lazily as the caller enumerates.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                // The diagram's child wrappers of the link type are narrowed by GetItems with the
                // filter, and each is paired with StakeholderReqInterstLinkViewData as the view
                // data type to build.
                foreach (var entity in GetItems<StakeholderReqInterestLink>(session, ownerWrapper.GetDiagramChildWrappers<StakeholderReqInterestLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(StakeholderReqInterstLinkViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                // A diagram revision yields revision links, paired with the same view data type,
                // so live and historical edges share one view data shape.
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var entity in GetItems<StakeholderReqInterestLinkRevision>(session, ownerWrapper.GetDiagramChildWrappers<StakeholderReqInterestLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(entity, typeof(StakeholderReqInterstLinkViewData));
                }
            }
        }

        /// <summary>
        /// Copies the viewdata entity from the given revision entity.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderReqInterstLinkViewData resultViewData, object parentEntity, StakeholderReqInterestLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same depth rule as CopyFromEntity: depth minus one, floored at zero.
            var childDepth = Math.Max(0, depth - 1);
            // A null revision leaves the view data untouched; unlike CopyFromEntity there is no
            // initialisation branch.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                // The revision's instance exposes the same layout fields as the live link, copied
                // in the same way.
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
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.StakeholderNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.StakeholderNode);
                }

                if (sourceEntity.StakeholderReqInterestRelationship != null)
                {
                    resultViewData.StakeholderReqInterestRelationship = ViewDataServiceFactory.QueryViewData<StakeholderReqInterestRelationshipViewData>(session, sourceEntity.StakeholderReqInterestRelationship, childDepth, filter, grandChildCounts);
                }

                // No owner diagram id is set from a revision, and this edge-label query takes no
                // entity type argument.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
