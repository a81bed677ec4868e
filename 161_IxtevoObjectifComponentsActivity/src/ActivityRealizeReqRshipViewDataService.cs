/*
 * Converts the relationship entity that ties an activity to a requirement, and its revision, into
 * ActivityRealizeReqRshipViewData, and writes edits back. The two copy-from methods fill the
 * relative workload and a nested RealizeRequirementViewData one depth level lower. CopyToEntity
 * writes only the workload back and saves it. The two CreateEntity overloads build a new
 * relationship under its parent: the view-data overload calls the parent-only overload first, then
 * fills name, stereotype, activity and requirement.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    [ViewDataService(typeof(IRiaSession), EntityType = typeof(ActivityRealizeReqRship),
    EntityRevisionType = typeof(ActivityRealizeReqRshipRevision), ViewDataType = typeof(ActivityRealizeReqRshipViewData))]
    public class ActivityRealizeReqRshipViewDataService : EntityAndRevisionViewDataServiceBase<
        ActivityRealizeReqRshipViewData, ActivityRealizeReqRship, ActivityRealizeReqRshipRevision>
    {
        /// <summary>
        /// A null sourceEntity means view data for an item not yet created: only the owner id is
        /// set and the nested requirement is initialised empty instead of queried.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityRealizeReqRshipViewData resultViewData, object parentEntity,
            ActivityRealizeReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested requirement is one level shallower, floored at zero: depth 3 gives 2, and
            // depth 0 gives 0 rather than -1.
            var childDepth = Math.Max(0, depth - 1);
            var ownerEntity = parentEntity;

            if (sourceEntity != null)
            {
                // The flag is true only when ActivityDialogService does not report this
                // relationship as a child realize relationship of its own activity.
                resultViewData.IsUsedForCalculation = !ActivityDialogService.IsChildRealizeReqRships(session, sourceEntity, sourceEntity.Activity);

                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and handed to the nested
                // requirement query; at any other depth null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.RelativeWorkload = sourceEntity.RelativeWorkload;
                // Without a linked requirement the nested view data stays at its default and no
                // query is made.
                if (sourceEntity.Requirement != null)
                    resultViewData.Requirement = ViewDataServiceFactory.QueryViewData<RealizeRequirementViewData>(session, sourceEntity.Requirement, childDepth, filter, grandChildCounts);
                if (sourceEntity.Parent != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                // ownerEntity is the same parentEntity, so the empty nested requirement is
                // initialised against the relationship's parent.
                resultViewData.Requirement = ViewDataServiceFactory.InitViewData<RealizeRequirementViewData>(session, ownerEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Unlike CopyFromEntity, this sets neither IsUsedForCalculation nor OwnerEntityId, and a
        /// null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityRealizeReqRshipViewData resultViewData, object parentEntity,
            ActivityRealizeReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.RelativeWorkload = sourceEntity.RelativeWorkload;
                if (sourceEntity.Requirement != null)
                    resultViewData.Requirement = ViewDataServiceFactory.QueryViewData<RealizeRequirementViewData>(session, sourceEntity.Requirement, childDepth, filter, grandChildCounts);
            }
        }

        /// <summary>
        /// Only RelativeWorkload goes back to the entity; the requirement link set in CreateEntity
        /// is not changed here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ActivityRealizeReqRship targetEntity, ActivityRealizeReqRshipViewData sourceViewData)
        {
            targetEntity.RelativeWorkload = sourceViewData.RelativeWorkload;
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityRealizeReqRship CreateEntity(RiaSession session, object parentEntity,
            ActivityRealizeReqRshipViewData sourceViewData)
        {
            var createdRship = CreateEntity(session, parentEntity);
            createdRship.Name = string.Empty;
            createdRship.StereoType =
                session.GetGlobalStereoTypeByType(typeof(ActivityRealizeReqRship));
            // Activity mirrors Parent; this relies on the two-argument overload having set Parent first.
            createdRship.Activity = createdRship.Parent;

            // The requirement is looked up by the EntityId carried in the nested view data, so
            // sourceViewData.Requirement must be present when creating.
            createdRship.Requirement =
                EntityService.QueryEntity<Requirement>(session, sourceViewData.Requirement.EntityId);

            return createdRship;
        }

        /// <summary>
        /// Picks how to attach the new relationship from the parent's type: an Activity becomes
        /// Parent, an IElement becomes Instance.Parent, and a wrapper is unwrapped and handled
        /// recursively; any other parent yields null.
        /// </summary>
        protected override ActivityRealizeReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityRealizeReqRship entity = null;
            if (parentEntity is EntityComponent.Entities.Activity)
            {
                var activity = parentEntity as EntityComponent.Entities.Activity;
                entity = new ActivityRealizeReqRship(session);
                entity.Parent = activity;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                var element = parentEntity as EntityComponent.Entities.IElement;
                entity = new ActivityRealizeReqRship(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return entity;
        }
    }
}
