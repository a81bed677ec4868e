/*
 * Stores per-view time-recording settings for a user, the visible interval's start and end dates
 * and the first fully visible grid date, by moving them between the TimeRecordingInstanceSettings
 * entity and its view data. GetOrCreateEntity finds the user's settings whose ViewUuid matches the
 * incoming data or builds a new one, CopyToEntity copies the fields and saves through the session,
 * and CopyFromEntity reads them back along with the owning user's id. CreateEntity binds a new
 * entity to a User, to an element, or to the object inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class TimeRecordingInstanceSettingsViewDataService : EntityViewDataServiceBase<TimeRecordingInstanceSettingsViewData, TimeRecordingInstanceSettings>
    {
        /// <summary>
        /// Fixed to true for every instance; the base type reads this override.
        /// </summary>
        protected override bool IgnoreVersionConflicts { get { return true; } }

        /// <summary>
        /// Without a source entity only OwnerEntityId is filled from the parent, and the three
        /// dates keep their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            TimeRecordingInstanceSettingsViewData resultViewData,
            object parentEntity,
            TimeRecordingInstanceSettings sourceEntity, 
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                resultViewData.IntervalStartDate = sourceEntity.IntervalStartDate;
                resultViewData.IntervalEndDate = sourceEntity.IntervalEndDate;
                resultViewData.FirstFullyVisibleGridDate = sourceEntity.FirstFullyVisibleGridDate;

                // OwnerEntityId is only taken from the User link; element-owned settings leave it
                // unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Matching on ViewUuid keeps one entity per user and view, so saving the same view again
        /// updates rather than adds.
        /// </summary>
        protected override TimeRecordingInstanceSettings GetOrCreateEntity(RiaSession session, object parentEntity, TimeRecordingInstanceSettingsViewData sourceViewData)
        {
            if (parentEntity is User user)
            {
                // The first entity with an equal ViewUuid wins; with no match creation follows
                // below.
                var result = user.GetTimeRecordingInstanceSettings(session).FirstOrDefault(cur => cur.ViewUuid == sourceViewData.ViewUuid);

                if (result != null)
                {
                    // An existing entity keeps its Name and StereoType because it returns before
                    // they are set.
                    return result;
                }
            }

            // Element and wrapper parents skip the lookup and always get a new entity. A null
            // result from CreateEntity for an unhandled parent type makes the next line throw
            // NullReferenceException.
            var entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // The stereotype is assigned without a check because only a new entity reaches this
            // line.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(TimeRecordingInstanceSettings));

            return entity;
        }

        protected override void CopyToEntity(RiaSession session, TimeRecordingInstanceSettings targetEntity, TimeRecordingInstanceSettingsViewData sourceViewData)
        {
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            targetEntity.IntervalStartDate = sourceViewData.IntervalStartDate;
            targetEntity.IntervalEndDate = sourceViewData.IntervalEndDate;
            targetEntity.FirstFullyVisibleGridDate = sourceViewData.FirstFullyVisibleGridDate;
            // Saving comes last so all four copied values are stored together.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Picks the owner by the parent's runtime type: User sets the User link, IElement sets
        /// Parent on the Instance object the new entity already holds, and an IDomainEntityWrapper
        /// is unwrapped with GetInstance and dispatched again until a handled or unhandled type is
        /// reached. Unhandled types return null, and a null parent throws NullReferenceException at
        /// GetType().
        /// </summary>
        protected override TimeRecordingInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        {
            TimeRecordingInstanceSettings newProcessPageSettings = null;
            if (parentEntity is User user)
            {
                newProcessPageSettings = new TimeRecordingInstanceSettings(session)
                {
                    User = user
                };
            }
            else if (parentEntity is IElement element)
            {
                newProcessPageSettings = new TimeRecordingInstanceSettings(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newProcessPageSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newProcessPageSettings;
        }
    }
}
