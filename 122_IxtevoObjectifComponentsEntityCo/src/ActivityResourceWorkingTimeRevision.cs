/*
 * Holds a stored revision of one working time entry of an activity resource: offsets from start
 * and finish, a planned working time with its unit, and links to its activity and owning activity
 * resource. The activity is resolved from _activity through the relationship lookup and the owning
 * resource from _owner through the mapping lookup, each at ContextRevisionPointId or at an
 * explicit point. ActivityResourceRevision sets ContextRevisionPointId on these objects when
 * listing them, so their lookups follow the parent's point.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime))]
    public class ActivityResourceWorkingTimeRevision : IElementRevision
    {
        /// <summary>
        /// Two id pairs are held, the ActivityResourceWorkingTime revision point and id and a
        /// separate ActivityResourceTime revision point and id; nothing in this class links one
        /// pair to the other.
        /// </summary>
        private long _activityResourceWorkingTimeRevisionPointId;
        private long _activityResourceTimeRevisionPointId;
        private long _activityResourceTimeId;
        private long _offsetFromStart;
        private long _offsetFromFinish;
        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private long _activityResourceWorkingTimeId;
        protected long _activity;
        protected long _activityResource;

        public virtual long ActivityResourceWorkingTimeRevisionPointId
        {
            get { return _activityResourceWorkingTimeRevisionPointId; }
        }

        public virtual long ActivityResourceTimeRevisionPointId
        {
            get { return _activityResourceTimeRevisionPointId; }
        }

        public ActivityResourceWorkingTimeRevision() { }

        public virtual long ActivityResourceTimeId
        {
            get { return _activityResourceTimeId; }
        }

        /// <summary>
        /// The offsets are returned as stored with no unit attached, whereas PlannedWorkingTime
        /// names its unit through RelatedUnit.
        /// </summary>
        public virtual long OffsetFromStart
        {
            get { return _offsetFromStart; }
        }

        public virtual long OffsetFromFinish
        {
            get { return _offsetFromFinish; }
        }

        public virtual TimeUnit PlannedWorkingTimeUnit
        {
            get { return _plannedWorkingTimeUnit; }
        }

        [RelatedUnit("PlannedWorkingTimeUnit")]
        public virtual long PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
        }

        public virtual long ActivityResourceWorkingTimeId
        {
            get { return _activityResourceWorkingTimeId; }
        }

        public virtual ActivityRevision Activity
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, this.ContextRevisionPointId); }
        }

        public virtual ActivityRevision GetActivity(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, contextRevisionPointId);
        }

        /// <summary>
        /// The Owner subset: reads _owner, not _activityResource, and resolves an
        /// ActivityResourceRevision at ContextRevisionPointId.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ActivityResourceRevision ActivityResource
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityResourceRevision>(this._session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", this._owner, this.ContextRevisionPointId); }
        }

        /// <summary>
        /// Returns the stored id without a query; the field is non-nullable, so the result is never
        /// null.
        /// </summary>
        public virtual long? GetActivityId()
        {
            return this._activity;
        }

        public virtual ActivityResourceRevision GetActivityResource(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityResourceRevision>(this._session, "ActivityResourceRevision", "ActivityResourceId", "ActivityResourceRevisionPointId", this._owner, contextRevisionPointId);
        }

        /// <summary>
        /// Cache-aware activity lookup, still at ContextRevisionPointId rather than a passed point.
        /// </summary>
        public virtual ActivityRevision GetActivity(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
