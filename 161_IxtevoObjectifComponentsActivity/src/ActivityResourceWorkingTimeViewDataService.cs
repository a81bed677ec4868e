using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Maps resource working-time entries, both current and revision, to one view data type with
    /// the same four fields.
    /// </summary>
    public class ActivityResourceWorkingTimeViewDataService : EntityAndRevisionViewDataServiceBase<ActivityResourceWorkingTimeViewData, ActivityResourceWorkingTime, ActivityResourceWorkingTimeRevision>
    {
        /// <summary>
        /// Copies the given source entity values to the given result view data
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="resultViewData">As result view data.</param>
        /// <param name="parentEntity">As parent entity.</param>
        /// <param name="sourceEntity">As source entity.</param>
        protected override void CopyFromEntity(RiaSession session, ActivityResourceWorkingTimeViewData resultViewData, Object parentEntity, ActivityResourceWorkingTime sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The start and finish offsets and the planned working time with its unit are
                // copied as they are, with no conversion.
                resultViewData.OffsetFromStart = sourceEntity.OffsetFromStart;
                resultViewData.OffsetFromFinish = sourceEntity.OffsetFromFinish;
                resultViewData.PlannedWorkingTimeUnit = sourceEntity.PlannedWorkingTimeUnit;
                resultViewData.PlannedWorkingTime = sourceEntity.PlannedWorkingTime;

                // A new entry has no entity yet, so its owner id is taken from the parent.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        /// <summary>
        /// Copies the given source view data values to the given target entity.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="targetEntity">As target entity.</param>
        /// <param name="sourceViewData">As source view data.</param>
        protected override void CopyToEntity(RiaSession session, ActivityResourceWorkingTime targetEntity, ActivityResourceWorkingTimeViewData sourceViewData)
        {
            // All four fields are overwritten together, so the view data must carry the unit
            // matching the planned working time.
            targetEntity.OffsetFromStart = sourceViewData.OffsetFromStart;
            targetEntity.OffsetFromFinish = sourceViewData.OffsetFromFinish;
            targetEntity.PlannedWorkingTimeUnit = sourceViewData.PlannedWorkingTimeUnit;
            targetEntity.PlannedWorkingTime = sourceViewData.PlannedWorkingTime;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new ActivityResourceWorkingTime.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="parentEntity">As parent entity.</param>
        protected override ActivityResourceWorkingTime CreateEntity(RiaSession session, Object parentEntity)
        {
            ActivityResourceWorkingTime result = null;

            // An activity resource parent is linked through ActivityResource, while any other
            // element takes the entry into its owned elements.
            if (parentEntity is ActivityResource)
            {
                ActivityResource activityResource = (ActivityResource)parentEntity;
                result = new ActivityResourceWorkingTime();
                result.ActivityResource = activityResource;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                result = new ActivityResourceWorkingTime();
                owner.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return result;
        }

        /// <summary>
        /// Copies the given source revision values to the given result view data
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="resultViewData">As result view data.</param>
        /// <param name="parentEntity">As parent entity.</param>
        /// <param name="sourceEntity">As source revision.</param>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityResourceWorkingTimeViewData resultViewData, Object parentEntity, ActivityResourceWorkingTimeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Revisions fill only the four time fields; the owner id is not set from a revision.
            if (sourceEntity != null)
            {
                resultViewData.OffsetFromStart = sourceEntity.OffsetFromStart;
                resultViewData.OffsetFromFinish = sourceEntity.OffsetFromFinish;
                resultViewData.PlannedWorkingTimeUnit = sourceEntity.PlannedWorkingTimeUnit;
                resultViewData.PlannedWorkingTime = sourceEntity.PlannedWorkingTime;
            }
        }
    }
}
