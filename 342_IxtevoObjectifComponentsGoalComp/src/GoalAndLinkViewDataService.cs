/*
 * Maps goal-diagram links between GoalAndLink entities (and their revisions) and
 * GoalAndLinkViewData objects for the Ria view-data framework. CopyFromEntity and
 * CopyFromEntityRevision read the link's label layout, node references and stereotype into the
 * view data. They pass the two nested children to ViewDataServiceFactory one depth level lower.
 * CopyToEntity checks the version, writes the same fields back, inserts or updates the nested
 * children through the factory and then saves the link. CreateEntity builds a new link attached to
 * a diagram or element parent. All overrides work inside the RiaSession they are given.
 */
#region generated

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// GoalAndLinkViewDataService
    /// </summary>
#pragma warning disable S101 // Types should be named in PascalCase
    public class GoalAndLinkViewDataService : EntityAndRevisionViewDataServiceBase<GoalAndLinkViewData, GoalAndLink, GoalAndLinkRevision>
#pragma warning restore S101 // Types should be named in PascalCase
    {
        /// <summary>
        /// CopyFromEntity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="entityType"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntity(RiaSession session, GoalAndLinkViewData resultViewData, object parentEntity, GoalAndLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Children are read one level shallower, clamped at zero: depth 3 gives 2, depth 1
            // gives 0, and depth 0 stays 0 instead of becoming -1.
            int childDepth = Math.Max(0, depth - 1);
            // Both locals hold the same parent and serve as the parent when the two nested view
            // datas of a new link are initialised below.
            object localParent1 = parentEntity;
            object localParent2 = parentEntity;
            // With no source entity the view data describes a new link, so it gets the id of the
            // global stereotype named GoalAndLink as its default.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = sourceEntity == null ? EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalAndLink")) : resultViewData.StereoTypeId;
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when depth is 1, that is when the children
                // below are read at depth 0; at any other depth they stay null when handed to the
                // child queries.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Label visibility, waypoints, label positions, anchors and the edge join kind are
                // copied one to one from the wrapped instance.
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
                // Each reference is turned into an entity id; a null reference leaves the matching
                // view data field unassigned, so it keeps whatever it held before.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.CommonGoalNode != null)
                {
                    resultViewData.CommonGoalNodeId = EntityService.GetEntityId(session, sourceEntity.CommonGoalNode);
                }
                if (sourceEntity.GoalAndRelationship != null)
                {
                    // The nested relationship is loaded as full view data through the factory at
                    // the reduced depth, with the same filter and grandchild counts.
                    resultViewData.GoalAndRelationship = ViewDataServiceFactory.QueryViewData<GoalAndRelationshipViewData>(session, sourceEntity.GoalAndRelationship, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.TopmostGoalAndSharedPart != null)
                {
                    // The shared part is loaded the same way as the relationship above.
                    resultViewData.TopmostGoalAndSharedPart = ViewDataServiceFactory.QueryViewData<GoalAndSharedPartViewData>(session, sourceEntity.TopmostGoalAndSharedPart, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.GoalDiagram != null)
                {
                    // The diagram that holds the link is reported as the view data's owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // For a new link the owner is the parent it will be created under, when a
                    // parent is given.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Both nested children are created as fresh view data through the factory, not
                // left null, at the reduced depth.
                resultViewData.GoalAndRelationship = ViewDataServiceFactory.InitViewData<GoalAndRelationshipViewData>(session, localParent1, childDepth, filter);
                resultViewData.TopmostGoalAndSharedPart = ViewDataServiceFactory.InitViewData<GoalAndSharedPartViewData>(session, localParent2, childDepth, filter);
            }
        }

        /// <summary>
        /// CopyToEntity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="sourceViewData"></param>
        protected override void CopyToEntity(RiaSession session, GoalAndLink targetEntity, GoalAndLinkViewData sourceViewData)
        {
            // Optimistic concurrency: the entity's stored version must equal the version the view
            // data carries. Otherwise a version conflict is thrown before any field of the entity
            // is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            if (sourceViewData.StereoTypeId == null)
            {
                // A missing stereotype falls back to the global GoalAndLink stereotype, the same
                // default CopyFromEntity gives a new link; the incoming view data itself is
                // modified here.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalAndLink"));
            }
            
            // The link's name is always cleared; no name from the view data is stored.
            targetEntity.Name = string.Empty;
            // The layout fields are written back in the same set and order that CopyFromEntity
            // reads them.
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
            // Node and stereotype references are looked up by id in the session on every save, so
            // the view data only needs to carry ids.
            targetEntity.SourceNode = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<GoalNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<GoalNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.StereoType = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.CommonGoalNode = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<GoalNode>(session, sourceViewData.CommonGoalNodeId);
            // Three cases follow. With no child, the link is cleared. A transient child is
            // inserted first and the stored entity is then linked. An existing child is relinked
            // if its id differs from the current one, and then has its own changes written.
            if (sourceViewData.GoalAndRelationship == null)
            {
                targetEntity.GoalAndRelationship = null;
            }
            else if (sourceViewData.GoalAndRelationship.IsTransient)
            {
                // InsertViewData returns the new child's id, which is used at once to load the
                // stored child for the link.
                EntityId entityId = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalAndRelationship);
                targetEntity.GoalAndRelationship = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<GoalAndRelationship>(session, entityId);
            }
            else
            {
                // Example: if the entity points to relationship A and the view data carries B, the
                // entity is repointed to B and then B is updated; if both are A, only the update
                // runs.
                if ((targetEntity.GoalAndRelationship == null) || (sourceViewData.GoalAndRelationship.EntityId != 
                    EntityService.GetEntityId(session, targetEntity.GoalAndRelationship)))
                {
                    targetEntity.GoalAndRelationship = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<GoalAndRelationship>(session, sourceViewData.GoalAndRelationship.EntityId);
                }
                Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalAndRelationship);
            }
            if (sourceViewData.TopmostGoalAndSharedPart == null)
            {
                targetEntity.TopmostGoalAndSharedPart = null;
            }
            else if (sourceViewData.TopmostGoalAndSharedPart.IsTransient)
            {
                // A new shared part needs an owner id; when none is set, the link itself becomes
                // the owner.
                if (sourceViewData.TopmostGoalAndSharedPart.OwnerEntityId == null)
                {
                    // A link not yet stored has no id to use as owner, so it is saved first; this
                    // is the only save before the final one.
                    if (targetEntity.IsEntityTransient)
                    {
                        session.Save(targetEntity);
                    }
                    sourceViewData.TopmostGoalAndSharedPart.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
                }
                // The inserted part is loaded again by its new id, so the entity refers to the
                // stored part.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TopmostGoalAndSharedPart);
                targetEntity.TopmostGoalAndSharedPart = EntityService.QueryEntity<GoalAndSharedPart>(session, entityId);
            }
            else
            {
                // Same relink-then-update rule as for the relationship: the reference changes only
                // when ids differ or none is set.
                if ((targetEntity.TopmostGoalAndSharedPart == null) || (sourceViewData.TopmostGoalAndSharedPart.EntityId != EntityService.GetEntityId(session, targetEntity.TopmostGoalAndSharedPart)))
                {
                    targetEntity.TopmostGoalAndSharedPart = EntityService.QueryEntity<GoalAndSharedPart>(session, sourceViewData.TopmostGoalAndSharedPart.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TopmostGoalAndSharedPart);
            }
            // Saved last, so all fields and child links set above are written in one call.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// CreateEntity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity"></param>
        /// <returns></returns>
        protected override GoalAndLink CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the branches below, so an unsupported
            // parent type yields null.
            GoalAndLink domainEntityWrapper = null;
            // A diagram parent becomes the link's owning diagram; it is tested first, so it never
            // reaches the element branch.
            if (parentEntity is GoalDiagram)
            {
                GoalDiagram parentNode = (GoalDiagram)parentEntity;
                domainEntityWrapper = new GoalAndLink(session);
                domainEntityWrapper.GoalDiagram = parentNode;
            }
            else if (parentEntity is IElement)
            {
                // Any other element parent becomes the parent of the wrapped instance, not an
                // owning diagram.
                IElement parentNode = (IElement)parentEntity;
                domainEntityWrapper = new GoalAndLink(session);
                domainEntityWrapper.Instance.Parent = parentNode;
            }
            else if ((typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())))
            {
                // A wrapper parent is unwrapped, and the method runs again on the inner instance;
                // a wrapper around a GoalDiagram, for example, ends up in the first branch.
                domainEntityWrapper = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return domainEntityWrapper;
        }



        #region Special ViewDataServices based on Revisions
        /// <summary>
        /// CopyFromEntityRevision
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntityRevision(RiaSession session, GoalAndLinkViewData resultViewData, object parentEntity, GoalAndLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same clamped depth as in CopyFromEntity: depth 1 reads children at 0.
            int childDepth = Math.Max(0, depth - 1);
            // Unlike CopyFromEntity there is no branch for a null revision: the view data is left
            // as it was, with no default stereotype, owner id or fresh children set.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As for live links, grandchild counts are read only at depth 1, here looked up by
                // the revision's own id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // Fields come from the revision's instance exactly as CopyFromEntity copies them
                // from the live link.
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
                // The stereotype id and name are set only when the revision has a stereotype;
                // otherwise both keep their previous values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Node ids are resolved from the revision's own references, each only when it is
                // present.
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.CommonGoalNode != null)
                {
                    resultViewData.CommonGoalNodeId = EntityService.GetEntityId(session, sourceEntity.CommonGoalNode);
                }
                if (sourceEntity.GoalAndRelationship != null)
                {
                    // Nested children of the revision go through the same factory query as live
                    // ones; the owning diagram is not read here, so OwnerEntityId is not set from
                    // a revision.
                    resultViewData.GoalAndRelationship = ViewDataServiceFactory.QueryViewData<GoalAndRelationshipViewData>(session, sourceEntity.GoalAndRelationship, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.TopmostGoalAndSharedPart != null)
                {
                    resultViewData.TopmostGoalAndSharedPart = ViewDataServiceFactory.QueryViewData<GoalAndSharedPartViewData>(session, sourceEntity.TopmostGoalAndSharedPart, childDepth, filter, grandChildCounts);
                }
            }
        }
        #endregion
    }
}

#endregion
