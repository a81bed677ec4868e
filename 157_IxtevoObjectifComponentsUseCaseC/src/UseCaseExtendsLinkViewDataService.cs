/*
 * Maps a diagram edge for a use-case extends link to and from its view data, for the live link and
 * for its revisions. Layout values such as label visibility, positions, anchors and waypoints live
 * on the link's Instance, while the extends relationship it shows is read and written through
 * ViewDataServiceFactory as nested view data one depth level lower. The edge label view is queried
 * at the same depth as the link. On write, a version check comes first, then layout and node
 * references, then the nested relationship is inserted or updated before the link itself is saved;
 * CreateEntity attaches a new link to its diagram or parent element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Entity and revision types are the use-case wrappers, which expose the underlying diagram
    /// object through Instance.
    /// </summary>
    public class UseCaseExtendsLinkViewDataService  : EntityAndRevisionViewDataServiceBase<UseCaseExtendsLinkViewData, UseCaseExtendsLink, UseCaseExtendsLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseExtendsLinkViewData resultViewData, object parentEntity, UseCaseExtendsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is read one level shallower, clamped at zero: depth 2 gives 1,
            // depth 1 gives 0, and depth 0 also gives 0, never a negative depth.
            int subDepth = Math.Max(0, depth - 1);
            // The parent is kept under this name to initialise the nested relationship view data
            // when no link exists yet.
            object grouping = parentEntity;
            
            // if source is null, then set some defaults
            if (sourceEntity == null)
            {
                // A new link gets the global stereotype looked up by the name
                // "UseCaseExtendsLink".
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("UseCaseExtendsLink"));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1, where the nested query runs at
                // depth 0; at any other depth null is passed on instead.
                if (depth == 1)
                {
                        EntityId selfEntityId = EntityService.GetEntityId(session, sourceEntity);
                        grandChildCounts = this.GetGrandChildCounts(session, selfEntityId);
                }
                // Every layout field is read from Instance rather than from the wrapper itself.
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
                // Node ids are set only when the node exists; a missing end leaves that id
                // unchanged in the view data.
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ExtendsRelationship != null)
                {
                    // The nested relationship gets subDepth and the counts computed above, so one
                    // call yields the link and its semantic relationship together.
                    resultViewData.ExtendsRelationship = ViewDataServiceFactory.QueryViewData<UseCaseExtendsLinkSingleSemanticViewData>(session, sourceEntity.ExtendsRelationship, subDepth, filter, grandChildCounts);
                }
                // The label view uses the full depth, not subDepth, and is filled from Instance
                // even when no relationship is set.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Set owner
                if (sourceEntity.UseCaseDiagram != null)
                {
                    // The owning use-case diagram is the link's owner in the view data.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

               // For a new link both nested views are initialised empty, so the client receives
               // the same shape of view data as for an existing link.
               resultViewData.ExtendsRelationship = ViewDataServiceFactory.InitViewData<UseCaseExtendsLinkSingleSemanticViewData>(session, grouping, subDepth, filter);
               resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Unlike the communicates service, there is no query-only early return here; every call
        /// checks the version and saves.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, UseCaseExtendsLink targetEntity, UseCaseExtendsLinkViewData sourceViewData)
        {
            // A version mismatch with the entity throws EntityVersionConflict before any field is
            // written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // Missing stereotype id is defaulted on the view data itself before the stereotype
            // reference is loaded below.
            if (sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("UseCaseExtendsLink"));

            // Set simple properties
            targetEntity.Name = "";
            // Layout values are written back to Instance, matching where CopyFromEntity read them.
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

            // Set entity reference properties
            targetEntity.SourceNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // A null nested view data clears the link's reference to its relationship.
            if (sourceViewData.ExtendsRelationship == null)
            {
                targetEntity.ExtendsRelationship = null;
            }
            else
            {
                // A relationship not yet stored is first inserted through the factory, then loaded
                // by the returned id and linked, so the link never points at an unsaved object.
                if (sourceViewData.ExtendsRelationship.IsTransient)
                {
                    EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ExtendsRelationship);
                    targetEntity.ExtendsRelationship = EntityService.QueryEntity<IExtendsRelationship>(session, id);
                }
                else
                {
                    // The reference is reassigned only when the link has none or the ids differ;
                    // the nested data is then updated in either case.
                    if (targetEntity.ExtendsRelationship == null || sourceViewData.ExtendsRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ExtendsRelationship))
                    {
                        targetEntity.ExtendsRelationship = EntityService.QueryEntity<IExtendsRelationship>(session, sourceViewData.ExtendsRelationship.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ExtendsRelationship);
                }
            }

            // Saved last, after the nested insert or update, so the link refers to a stored
            // relationship.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null for a parent that is neither a use-case diagram, an element nor a wrapper;
        /// a null parent reaches GetType and throws.
        /// </summary>
        protected override UseCaseExtendsLink CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseExtendsLink createdEntity = null;
            // A diagram parent is tested before the element test, so a parent that is both becomes
            // the link's diagram rather than its Instance's parent.
            if (parentEntity is UseCaseDiagram)
            {
                UseCaseDiagram parentUseCaseDiagram = (UseCaseDiagram)parentEntity;
                createdEntity = new UseCaseExtendsLink(session);
                createdEntity.UseCaseDiagram = parentUseCaseDiagram;
            }
            else if (parentEntity is IElement)
            {
                IElement parentIElement = (IElement)parentEntity;
                createdEntity = new UseCaseExtendsLink(session);
                createdEntity.Instance.Parent = parentIElement;
            } 
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and CreateEntity repeats with the wrapped instance.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return createdEntity;
        }

        /// <summary>
        /// Follows the entity read but does nothing for a null revision and sets no owner or
        /// defaults.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseExtendsLinkViewData resultViewData, object parentEntity, UseCaseExtendsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As for the entity, counts are fetched only at depth 1, using the revision's own
                // id.
                if (depth == 1)
                {
                        EntityId selfEntityId = EntityService.GetEntityId(session, sourceEntity);
                        grandChildCounts = this.GetGrandChildCounts(session, selfEntityId);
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
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ExtendsRelationship != null)
                {
                    resultViewData.ExtendsRelationship = ViewDataServiceFactory.QueryViewData<UseCaseExtendsLinkSingleSemanticViewData>(session, sourceEntity.ExtendsRelationship, subDepth, filter, grandChildCounts);
                }
                // This label query passes no entity type, unlike the one in CopyFromEntity.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
