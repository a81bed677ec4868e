/*
 * Converts activity object links (diagram edges whose geometry sits on Instance, each with an
 * optional semantic ActivityFlow) and their revisions to and from ActivityObjectLinkViewData.
 * Reading copies label visibility, label positions and anchors, waypoints, join kind, node ids and
 * stereotype. It then nests the flow's ActivityObjectLinkSingleSemanticViewData through
 * ViewDataServiceFactory at one level less depth. Writing first fills missing source and target
 * element ids on the nested flow from the linked nodes' ActivityElement, then writes the geometry
 * and node references, and finally inserts, relinks or updates the nested flow before saving.
 * Creation attaches the link to an ActivityDiagram or to an IElement through Instance.Parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityObjectLinkViewDataService : EntityAndRevisionViewDataServiceBase<ActivityObjectLinkViewData, ActivityObjectLink, ActivityObjectLinkRevision>
    {
        protected override void CopyFromEntity (RiaSession session, ActivityObjectLinkViewData resultViewData, Object parentEntity, ActivityObjectLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Depth for the nested flow, clamped at zero: depth 3 gives 2, depth 1 gives 0, and
            // depth 0 gives 0 rather than -1.
            Int32 newDepth = Math.Max (0, depth-1);

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // Counts are computed for this link's own id only at depth 1, when the nested flow
                // is queried at depth 0; at any other depth null is passed on.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId (session, sourceEntity);
                    counts = GetGrandChildCounts (session, parentEntityId);
                }

                // All edge geometry and label state are read from Instance, not from the link
                // itself.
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

                // Node references are optional; a missing node leaves its id in the view data
                // unchanged.
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }
                  
                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The nested flow's view data comes from its own service via the factory, using
                // the reduced depth and the counts computed above.
                if (sourceEntity.ActivityFlow != null)
                {
                    resultViewData.ActivityFlow = ViewDataServiceFactory.QueryViewData<ActivityObjectLinkSingleSemanticViewData> (session, sourceEntity.ActivityFlow, newDepth, filter, counts);
                }

                // The owner of a live link is its ActivityDiagram; the revision path sets no
                // owner.
                if (sourceEntity.ActivityDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId (session, sourceEntity.ActivityDiagram);
                }
            }
            else
            {
                // For a link not yet created, the owner comes from the parent and the nested flow
                // is started through InitViewData, so the client receives flow view data to fill
                // in with the link.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                var parent = parentEntity;
                resultViewData.ActivityFlow = ViewDataServiceFactory.InitViewData<ActivityObjectLinkSingleSemanticViewData>(session, parent, newDepth, filter);
            }
        }

        protected override void CopyToEntity (RiaSession session, ActivityObjectLink targetEntity, ActivityObjectLinkViewData sourceViewData)
        {
            // Only a missing source element id is derived: the source node is loaded by
            // SourceNodeId, and if it is an ActivityActionNode or ActivityObjectNode its
            // ActivityElement's id is used. Any other node type leaves the id null.
            if (sourceViewData.ActivityFlow != null && sourceViewData.ActivityFlow.SourceActivityElementId == null)
            {
                var activityObject = EntityService.QueryEntity (session, sourceViewData.SourceNodeId);
                if (activityObject is ActivityActionNode)
                {
                    var etn = activityObject as ActivityActionNode;
                    sourceViewData.ActivityFlow.SourceActivityElementId = EntityService.GetEntityId (session, etn.ActivityElement);
                }
                // Both type checks run independently; whichever matches writes the id.
                if (activityObject is ActivityObjectNode)
                {
                    var etn = activityObject as ActivityObjectNode;
                    sourceViewData.ActivityFlow.SourceActivityElementId = EntityService.GetEntityId (session, etn.ActivityElement);
                }
            }

            // Same derivation for the target side, done before the nested flow is inserted or
            // updated below so that write sees the filled ids.
            if (sourceViewData.ActivityFlow != null && sourceViewData.ActivityFlow.TargetActivityElementId == null)
            {
                var activityObject = EntityService.QueryEntity (session, sourceViewData.TargetNodeId);
                if (activityObject is ActivityActionNode)
                {
                    var etn = activityObject as ActivityActionNode;
                    sourceViewData.ActivityFlow.TargetActivityElementId = EntityService.GetEntityId (session, etn.ActivityElement);
                }
                if (activityObject is ActivityObjectNode)
                {
                    var etn = activityObject as ActivityObjectNode;
                    sourceViewData.ActivityFlow.TargetActivityElementId = EntityService.GetEntityId (session, etn.ActivityElement);
                }
            }

            // Geometry is copied field by field onto Instance, mirroring CopyFromEntity.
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

            // Nodes are resolved as IDiagramElement from their ids on every write, so the edge's
            // endpoints always follow the view data.
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement> (session, sourceViewData.TargetNodeId);
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement> (session, sourceViewData.SourceNodeId);

            // Three cases for the semantic flow: no view data detaches the flow from the link,
            // transient view data is inserted as a new flow, and existing view data is relinked if
            // needed and then updated.
            if (sourceViewData.ActivityFlow == null) 
                targetEntity.ActivityFlow = null; 
            else 
                if (sourceViewData.ActivityFlow.IsTransient)
            {
                // The insert returns the new flow's id, which is then loaded so the link can
                // reference the entity rather than the view data.
                EntityId activityFlowId = ViewDataServiceFactory.InsertViewData (session, sourceViewData.ActivityFlow);
                targetEntity.ActivityFlow = EntityService.QueryEntity<ModelActivityFlow> (session, activityFlowId);
            } 
            else
            {
                // Example: the link holds flow A but the view data carries flow B's id, so the
                // link is pointed at B before B's fields are updated; when the ids match no reload
                // happens.
                if (targetEntity.ActivityFlow == null ||
                    sourceViewData.ActivityFlow.EntityId != EntityService.GetEntityId (session, targetEntity.ActivityFlow))
                {
                    targetEntity.ActivityFlow = EntityService.QueryEntity<ModelActivityFlow> (session, sourceViewData.ActivityFlow.EntityId);
                }
                // The nested flow is updated through its own view-data service whether or not it
                // was relinked.
                ViewDataServiceFactory.UpdateViewData (session, sourceViewData.ActivityFlow);
            } 
      
            // Saved last, after the nested flow has been inserted or updated and assigned.
            session.SaveOrUpdate (targetEntity);
        }

        protected override ActivityObjectLink CreateEntity(RiaSession session, Object parentEntity, ActivityObjectLinkViewData sourceViewData)
        {
            var result = CreateEntity (session, parentEntity);
            // New links start with an empty name and the global activity-object-link stereotype on
            // top of the parent wiring from the overload below.
            result.Name = String.Empty;
            result.StereoType = session.GetGlobalStereoTypeByName (STEREOTYPE.ACTIVITY_OBJECT_LINK);
            return result;
        }

        protected override ActivityObjectLink CreateEntity(RiaSession session, Object parentEntity)
        {
            // Stays null when the parent matches none of the cases below.
            ActivityObjectLink result = null;

            if (parentEntity is ActivityDiagram)
            {
                var diagram = parentEntity as ActivityDiagram;

                // A diagram parent becomes the link's ActivityDiagram, which CopyFromEntity later
                // reports as the owner.
                result = new ActivityObjectLink (session);
                result.ActivityDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                var element = parentEntity as IElement;

                result = new ActivityObjectLink (session);
                // An element parent is attached through Instance.Parent, not through
                // ActivityDiagram.
                result.Instance.Parent = element;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call recurses on the wrapped instance.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ActivityObjectLinkViewData resultViewData, Object parentEntity, ActivityObjectLinkRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // Same clamped depth as in CopyFromEntity, e.g. depth 2 gives 1 for the nested flow.
            Int32 newDepth = Math.Max(0, depth-1);

            // A null revision leaves the view data untouched; unlike the live path there is no
            // owner and no InitViewData for a missing link.
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Same count lookup as the live path, keyed by the revision's id and done only
                    // at depth 1.
                    counts = base.GetGrandChildCounts(session, parentEntityId);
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

                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }
                  
                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The nested flow is queried from the revision's ActivityFlow, so its view data is
                // built by the service registered for that type.
                if (sourceEntity.ActivityFlow != null)
                {
                    resultViewData.ActivityFlow = ViewDataServiceFactory.QueryViewData<ActivityObjectLinkSingleSemanticViewData>(session, sourceEntity.ActivityFlow, newDepth, filter, counts);
                }
            }
        }
    }
}
