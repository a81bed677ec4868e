/*
 * Maps goal OR shared parts and their revisions to and from view data, and creates new shared
 * parts under several kinds of parent. Reading copies the waypoint string, fetches the filtered
 * following shared parts and unique parts, and turns each set into a child view data collection at
 * the same depth. At depth 1 it first loads grand-child counts and hands them to both collections.
 * Writing copies the waypoints back, saves the part, then saves its two owned child lists against
 * it. Creation uses the runtime type of the parent to decide which link the new part gets, and
 * unwraps entity wrappers by recursion.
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
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// View data service for shared parts of goal OR links: overrides the base class's methods.
    /// The base class provides basic functionality - responsible to create instances of view data,
    /// get data from domain entities, synch data, save domain entities.
    /// </summary>
    public class GoalOrSharedPartViewDataService : EntityAndRevisionViewDataServiceBase<GoalOrSharedPartViewData, GoalOrSharedPart, GoalOrSharedPartRevision>
    {
        /// <summary>
        /// With a source entity, the view data is filled from it. Without one, only the owner id is
        /// taken from the parent, so view data for a part that does not exist yet still records
        /// where it belongs. If both are null, nothing is set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalOrSharedPartViewData resultViewData, object parentEntity, GoalOrSharedPart sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            /*
             * Domain hierarchy moved to spec:
             * In case the previousGoalOrSharedPart is not null, the ownerEntityId will be set to the parent one.
             */
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are only looked up for a top-level read at depth 1; at any
                // other depth null is passed to the child collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            
                // Both child sets are read through GetItems with their property name and the
                // caller's filter, so filtered-out children never reach the view data.
                var followingGoalOrSharedParts = GetItems<GoalOrSharedPart>(session, sourceEntity.FollowingGoalOrSharedParts,
                "FollowingGoalOrSharedParts", filter);
                var uniqueGoalOrParts = GetItems<GoalOrUniquePart>(session, sourceEntity.UniqueGoalOrParts,
                "UniqueGoalOrParts", filter);
                // The depth is passed on unchanged here, while the unique part service hands its
                // nested relationship depth minus one.
                resultViewData.FollowingGoalOrSharedParts = ViewDataServiceFactory.QueryViewDataCollection<GoalOrSharedPartViewData>(session, followingGoalOrSharedParts, depth, filter,  grandChildCounts);
                resultViewData.UniqueGoalOrParts = ViewDataServiceFactory.QueryViewDataCollection<GoalOrUniquePartViewData>(session, uniqueGoalOrParts, depth, filter,  grandChildCounts);

                // The owner is the OR link when one is set, otherwise the previous shared part;
                // when neither is set, OwnerEntityId keeps whatever value it already had.
                if (sourceEntity.GoalOrLink != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalOrLink);
                }
                else if (sourceEntity.PreviousGoalOrSharedPart != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousGoalOrSharedPart);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        
        }

        /// <summary>
        /// Only the waypoints are copied onto the entity itself. The part is saved before the owned
        /// lists are saved, and each list is saved with this part as the owner.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, GoalOrSharedPart targetEntity, GoalOrSharedPartViewData sourceViewData)
        {
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
        
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FollowingGoalOrSharedParts, sourceViewData.FollowingGoalOrSharedParts);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UniqueGoalOrParts, sourceViewData.UniqueGoalOrParts);
        }
        
        /// <summary>
        /// The view data argument is not read. The new part gets an empty name and the global
        /// stereotype looked up under the name "GoalOrLink", which is null when no such stereotype
        /// exists.
        /// </summary>
        protected override GoalOrSharedPart CreateEntity(RiaSession session, object parentEntity, GoalOrSharedPartViewData sourceViewData)
        {
            GoalOrSharedPart entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;

            // query the global stereo type for GoalOrLink, otherwise returns null
            entity.StereoType = session.GetGlobalStereoTypeByName("GoalOrLink");

            return entity;
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a parent that is both a GoalOrLink
        /// and an IElement is linked as an OR link and not as an element child. An unmatched parent
        /// yields null. A null parent fails every is check and reaches parentEntity.GetType(),
        /// which throws.
        /// </summary>
        protected override GoalOrSharedPart CreateEntity(RiaSession session, object parentEntity)
        {
            GoalOrSharedPart entity = null;

            if (parentEntity is GoalOrLink)
            {
                GoalOrLink parent = (GoalOrLink) parentEntity;
                entity = new GoalOrSharedPart(session);
                entity.GoalOrLink = parent;
            }
            else if (parentEntity is GoalOrSharedPart)
            {
                GoalOrSharedPart parent = (GoalOrSharedPart) parentEntity;
                entity = new GoalOrSharedPart(session);
                entity.PreviousGoalOrSharedPart = parent;
            }
            else if (parentEntity is IAbstractDiagramEdge)
            {
                IAbstractDiagramEdge parent = (IAbstractDiagramEdge) parentEntity;
                entity = new GoalOrSharedPart(session);
                // A diagram edge parent is stored as the multi-edge of the wrapped instance, not
                // as an owner link on the part.
                entity.Instance.MultiEdge = parent;
            }
            else if (parentEntity is IAbstractSharedEdgePart)
            {
                IAbstractSharedEdgePart parent = (IAbstractSharedEdgePart) parentEntity;
                entity = new GoalOrSharedPart(session);
                entity.Instance.PreviousSharedPart = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                /*
                 * Domain hierarchy moved to spec:
                 * Create element will have an owner now.
                 */
                entity = new GoalOrSharedPart(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped domain instance is dispatched again through the same checks, so
                // nested wrappers are unwrapped one level per call.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions. Grand-child counts are keyed by the revision's own
        /// entity id. No owner id is set, and a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, GoalOrSharedPartViewData resultViewData, object parentEntity, GoalOrSharedPartRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
            
                var followingGoalOrSharedParts = GetItems<GoalOrSharedPartRevision>(session, sourceEntity.FollowingGoalOrSharedParts,
                "FollowingGoalOrSharedParts", filter);
                var uniqueGoalOrParts = GetItems<GoalOrUniquePartRevision>(session, sourceEntity.UniqueGoalOrParts,
                "UniqueGoalOrParts", filter);
                resultViewData.FollowingGoalOrSharedParts = ViewDataServiceFactory.QueryViewDataCollection<GoalOrSharedPartViewData>(session, followingGoalOrSharedParts, depth, filter,  grandChildCounts);
                resultViewData.UniqueGoalOrParts = ViewDataServiceFactory.QueryViewDataCollection<GoalOrUniquePartViewData>(session, uniqueGoalOrParts, depth, filter,  grandChildCounts);
            }
        }
    }
}
