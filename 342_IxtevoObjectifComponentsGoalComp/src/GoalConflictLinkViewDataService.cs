/*
 * Maps goal conflict links between stored entities or revisions and their view data in both
 * directions, and creates new links under a parent. Reading copies layout fields from the link's
 * Instance and turns the referenced nodes, stereotype and owning diagram into entity ids. It also
 * asks ViewDataServiceFactory for the nested relationship and edge label view data, giving the
 * relationship one less level of depth. Writing resolves those ids back to entities and inserts or
 * updates the nested relationship through the factory before the link itself is saved. Nothing
 * here writes a revision.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices;

using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

public class GoalConflictLinkViewDataService
: EntityAndRevisionViewDataServiceBase<GoalConflictLinkViewData, GoalConflictLink, GoalConflictLinkRevision>
{
    /// <summary>
    /// Fills resultViewData from an existing link or, when sourceEntity is null, with defaults for
    /// a new link under parentEntity.
    /// </summary>
    protected override void CopyFromEntity (RiaSession session, GoalConflictLinkViewData resultViewData, object parentEntity, GoalConflictLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // The nested relationship is loaded one level shallower, clamped at zero: depth 3 gives 2,
        // and depth 1 and 0 both give 0. The edge label view gets the unreduced depth instead.
        int serviceDepth = Math.Max(0, depth - 1);
        object dependencyParent = parentEntity;
            
        // A missing entity means new-link defaults: the stereotype id comes from the global
        // stereotype named GoalConflictLink, and the else branch below fills in the owner and the
        // nested view data.
        if (sourceEntity == null)
        {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("GoalConflictLink"));
        }

        if (sourceEntity != null)
        {
            GrandChildCounts childCounts = null;

            // Grandchild counts are gathered only when depth is 1 and are handed to the
            // relationship query. At any other depth, childCounts stays null.
            if (depth == 1)
            {
                EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                childCounts = GetGrandChildCounts(session, parentId);
            }
           
            // The layout state is read from the wrapped Instance: label visibility, positions,
            // anchors, waypoints and edge join kind are copied one to one, the same set that
            // CopyToEntity writes back.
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

            // Each reference becomes an id only when it is present; a null reference leaves the
            // matching view data field as it was.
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

            if (sourceEntity.GoalConflictRelationship != null)
            {
                resultViewData.GoalConflictRelationship = ViewDataServiceFactory.QueryViewData<GoalConflictRelationshipViewData>(session, 
                                  sourceEntity.GoalConflictRelationship, serviceDepth, filter, childCounts);
            }

            
            // The edge label view is built from the Instance with the full depth, and it is
            // queried even when the other references are missing.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

            // The owner id is the link's diagram; a null GoalDiagram leaves OwnerEntityId unset.
            if (sourceEntity.GoalDiagram != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
            }
        }
        else
        {
            // For a new link the owner is the parent that was passed in. Both nested view data
            // objects are initialised from that parent rather than queried.
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.GoalConflictRelationship = ViewDataServiceFactory.InitViewData<GoalConflictRelationshipViewData>(session, dependencyParent, serviceDepth, filter);

            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
        }
    }

    /// <summary>
    /// Writes the view data onto an existing or newly created link and saves it in the session.
    /// </summary>
    protected override void CopyToEntity (RiaSession session, GoalConflictLink targetEntity, GoalConflictLinkViewData sourceViewData)
    {
        // A missing stereotype id is filled in on the incoming view data itself, before the lookup
        // further down, so the caller's object carries the default afterwards too.
        if (sourceViewData.StereoTypeId == null)
        {
            IStereoType tempStereoType = session.GetGlobalStereoTypeByName("GoalConflictLink");
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, tempStereoType);
        }

        // The wrapper Name is always set to an empty string, whatever the view data holds.
        targetEntity.Name = string.Empty;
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

        // Node and stereotype references are resolved from their ids on every write, replacing
        // whatever the entity held before.
        targetEntity.SourceNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.SourceNodeId);
        targetEntity.TargetNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.TargetNodeId);
        targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

        // The nested relationship has three cases. A null one detaches it from the link. A
        // transient one is inserted first and then loaded by its new id. An existing one is
        // re-attached if needed and then updated.
        if (sourceViewData.GoalConflictRelationship == null)
        {
            targetEntity.GoalConflictRelationship = null;
        }
        else if (sourceViewData.GoalConflictRelationship.IsTransient)
        {
            EntityId insertedId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalConflictRelationship);
            targetEntity.GoalConflictRelationship = EntityService.QueryEntity<GoalConflictRelationship>(session, insertedId);
        }
        else
        {
            // The link is reloaded only when it has no relationship or a different one. For
            // example, a link holding relationship A with view data naming A keeps it, while view
            // data naming B swaps B in. Either way the nested view data is updated next.
            if ((targetEntity.GoalConflictRelationship == null) ||
               (sourceViewData.GoalConflictRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.GoalConflictRelationship)))
            {
                targetEntity.GoalConflictRelationship = EntityService.QueryEntity<GoalConflictRelationship>(session, sourceViewData.GoalConflictRelationship.EntityId);
            }
            ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalConflictRelationship);
        }
        
        // The link is saved last, after the factory has inserted or updated the relationship it
        // now references.
        session.SaveOrUpdate(targetEntity);
    }

    /// <summary>
    /// A GoalDiagram parent becomes the link's diagram, and any other IElement becomes the Instance
    /// parent. A domain entity wrapper is unwrapped and tried again, and any other parent yields
    /// null.
    /// </summary>
    protected override GoalConflictLink CreateEntity (RiaSession session, object parentEntity)
    {
        GoalConflictLink result = null;

        // GoalDiagram is tested before IElement, so a parent matching both takes the diagram
        // branch.
        if (parentEntity is GoalDiagram)
        {
            var parentGoalDiagram = (GoalDiagram)parentEntity;
            result = new GoalConflictLink (session);
            result.GoalDiagram = parentGoalDiagram;
        }
        else if (parentEntity is IElement)
        {
            var parentElement = (IElement)parentEntity;
            result = new GoalConflictLink (session);
            result.Instance.Parent = parentElement;
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }
        return result;
    }

    /// <summary>
    /// Reads a stored revision with the same field mapping as CopyFromEntity. A null revision
    /// leaves the view data untouched, and no owner id is ever set.
    /// </summary>
    protected override void CopyFromEntityRevision (RiaSession session, GoalConflictLinkViewData resultViewData, object parentEntity, GoalConflictLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
        int serviceDepth = Math.Max(0, depth - 1);

        if (sourceEntity != null)
        {
            GrandChildCounts childCounts = null;

            if (depth == 1)
            {
                EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                childCounts = GetGrandChildCounts(session, parentId);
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

            if (sourceEntity.SourceNode != null)
            {
                resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
            }

            if (sourceEntity.TargetNode != null)
            {
                resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
            }

            if (sourceEntity.GoalConflictRelationship != null)
            {
                resultViewData.GoalConflictRelationship = ViewDataServiceFactory.QueryViewData<GoalConflictRelationshipViewData>(session, 
                                  sourceEntity.GoalConflictRelationship, serviceDepth, filter, childCounts);
            }
            
            // Unlike the live-entity path, this edge label query passes no entity type.
            resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
        }
    }
}
