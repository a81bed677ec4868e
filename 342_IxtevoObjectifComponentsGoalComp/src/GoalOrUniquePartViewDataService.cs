/*
 * Maps goal OR unique parts and their revisions to and from view data, and creates unique parts
 * under shared-part, shared-edge-part or element parents. Reading copies the waypoints, the label
 * visibility, position and anchor, the stereotype id and the unique node id, and nests the OR
 * relationship as child view data one depth level lower. Writing copies these values back,
 * resolves the node by id, then inserts, rebinds or updates the relationship, and saves the part
 * last. When there is no source entity, an empty relationship view data is initialised under the
 * parent, so new view data already carries a relationship to fill in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// View data service for unique parts of goal OR links: overrides the base class's methods.
    /// The base class provides basic functionality - responsible to create instances of view data,
    /// get data from domain entities, synch data, save domain entities.
    /// </summary>
    public class GoalOrUniquePartViewDataService : EntityAndRevisionViewDataServiceBase<GoalOrUniquePartViewData, GoalOrUniquePart, GoalOrUniquePartRevision>
    {
        protected override void CopyFromEntity(RiaSession session, GoalOrUniquePartViewData resultViewData, object parentEntity, GoalOrUniquePart sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested relationship is read one level shallower, clamped at zero: depth 2 gives
            // 1, and depth 1 or 0 gives 0.
            int childDepth = Math.Max(0, depth - 1);
        
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are only loaded for a depth-1 read. They go to the relationship query,
                // which then runs at childDepth 0.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
                // The stereotype id and the unique node id are only written when present;
                // otherwise the view data keeps its prior values.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId =  EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
            
                if (sourceEntity.UniqueGoalNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueGoalNode);
                }
                if (sourceEntity.GoalOrRelationship != null)
                {
                    // The relationship view data is built by the factory from the entity, so its
                    // own service decides how much of it to fill at childDepth.
                    resultViewData.GoalOrRelationship = ViewDataServiceFactory.QueryViewData<GoalOrRelationshipViewData>(session, sourceEntity.GoalOrRelationship, childDepth, filter,  grandChildCounts);
                }

                /*
                 * Domain hierarchy moved to spec:
                 * In case the previousGoalOrSharedPart is available, the ownerEntityId will be set to the parent one.
                 */
                if (sourceEntity.PreviousGoalOrSharedPart != null)
                {
                    // Only the previous shared part is used as owner here. A part without one
                    // leaves OwnerEntityId unchanged.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousGoalOrSharedPart);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // fill also with empty entities
                resultViewData.GoalOrRelationship = ViewDataServiceFactory.InitViewData<GoalOrRelationshipViewData>(session, parentEntity, childDepth, filter);
            }
        
        }

        protected override void CopyToEntity(RiaSession session, GoalOrUniquePart targetEntity, GoalOrUniquePartViewData sourceViewData)
        {
            // Label and waypoint values are copied as they are, with no range checks.
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
            targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
            targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
            targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;
        
            // The node link is assigned from whatever QueryEntity returns for the stored id, so it
            // is replaced on every save, not only when the id changes.
            targetEntity.UniqueGoalNode = EntityService.QueryEntity<GoalNode>(session, sourceViewData.UniqueNodeId);
            // The relationship has three cases. Null view data clears the link; this code does not
            // delete the former relationship entity. Transient view data is inserted first, and
            // the new entity is then loaded by the returned id. Otherwise the existing entity is
            // linked and updated.
            if (sourceViewData.GoalOrRelationship == null)
            {
                targetEntity.GoalOrRelationship = null;
            }
            /**
             * Create new child element if it's transient
             */
            else if( sourceViewData.GoalOrRelationship.IsTransient )
            {
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GoalOrRelationship);
                targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, entityId);
            }
            /**
             * Exists already so update or rebound
             */
            else
            {
                // Rebinding happens when the part has no relationship or is linked to a different
                // one. For example, if the part points to relationship A and the view data carries
                // B's id, the part is relinked to B, and then B's view data changes are written.
                if (targetEntity.GoalOrRelationship == null
                    || sourceViewData.GoalOrRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.GoalOrRelationship))
                {
                    targetEntity.GoalOrRelationship = EntityService.QueryEntity<GoalOrRelationship>(session, sourceViewData.GoalOrRelationship.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GoalOrRelationship);
            }
        
            // Saving comes after the relationship is resolved, so the saved part holds the final
            // relationship link.
            session.SaveOrUpdate(targetEntity);
        
        }
        
        /// <summary>
        /// The view data argument is not read. The new part gets an empty name and the global
        /// stereotype named "GoalOrLink", which is null when that stereotype is missing.
        /// </summary>
        protected override GoalOrUniquePart CreateEntity(RiaSession session, object parentEntity, GoalOrUniquePartViewData sourceViewData)
        {
            GoalOrUniquePart entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
        
            // query the global stereo type for GoalOrLink, otherwise returns null
            entity.StereoType = session.GetGlobalStereoTypeByName("GoalOrLink");
        
            return entity;
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a shared part that is also an
        /// IElement is linked as the previous shared part. Unlike the shared part service, there is
        /// no branch for an OR link or a diagram edge parent, so such a parent yields null unless
        /// it is a wrapper or element. A null parent reaches parentEntity.GetType() and throws.
        /// </summary>
        protected override GoalOrUniquePart CreateEntity(RiaSession session, object parentEntity)
        {
            GoalOrUniquePart entity = null;
        
            if (parentEntity is GoalOrSharedPart)
            {
                GoalOrSharedPart parent = (GoalOrSharedPart)parentEntity;
                entity = new GoalOrUniquePart(session);
                /*
                 * Domain hierarchy moved to spec:
                 * No need to set the Parent, because the collection UniqueGoalOrParts is handled automatically.
                 */
                entity.PreviousGoalOrSharedPart = parent;
            }
            else if (parentEntity is IAbstractSharedEdgePart)
            {
                IAbstractSharedEdgePart parent = (IAbstractSharedEdgePart)parentEntity;
                entity = new GoalOrUniquePart(session);
                entity.Instance.PreviousSharedPart = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
            
                /*
                 * Domain hierarchy moved to spec:
                 * Create element will have an owner now.
                 */
                 entity = new GoalOrUniquePart(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped domain instance goes through the same checks again, one wrapper
                // level per call.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions, including the reduced childDepth for the
        /// relationship and the depth-1 counts. It sets no owner id, and a null revision leaves the
        /// view data untouched without initialising an empty relationship.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalOrUniquePartViewData resultViewData, object parentEntity, GoalOrUniquePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
        
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId =  EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
            
                if (sourceEntity.UniqueGoalNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniqueGoalNode);
                }
                if (sourceEntity.GoalOrRelationship != null)
                {
                    resultViewData.GoalOrRelationship = ViewDataServiceFactory.QueryViewData<GoalOrRelationshipViewData>(session, sourceEntity.GoalOrRelationship, childDepth, filter,  grandChildCounts);
                }
            }
        }
    }
}
