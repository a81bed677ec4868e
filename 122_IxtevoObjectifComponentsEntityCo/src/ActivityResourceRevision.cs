/*
 * Holds a stored revision of an activity resource: its planned and remaining working times with
 * their units, planned cost totals, and the ids of the related project group, project user,
 * resource request, activity and project. Scalar values have getters only, while related revisions
 * are fetched on demand from RevisionQueryService at ContextRevisionPointId, at an explicit point,
 * or with an IEntityRevisionCache. The owned working time revisions are the one collection; both
 * ways of reading them drop revisions of kind Delete and stamp each remaining one with the point
 * used, so navigation from a working time stays at its resource's point. The owning activity is
 * reached through _owner.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource))]
    public class ActivityResourceRevision : IElementRevision
    {
        private long _activityResourceRevisionPointId;
        private long _activityResourceId;
        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private long _totalPlannedWorkingTime;
        private TimeUnit _remainingWorkingTimeUnit;
        private long _remainingWorkingTime;
        /// <summary>
        /// These four ids are nullable; the Get...Id methods return them unchanged, and the lookups
        /// pass them to the query service as they are, null included.
        /// </summary>
        protected long? _projectGroup;
        protected long? _projectUser;
        protected long? _resourceRequest;
        private long _plannedWorkingTimeOnFirstDay;
        private long _plannedWorkingTimeOnLastDay;
        protected long _activity;
        private double _totalInternalPersonalPlannedCosts;
        private double _totalExternalPersonalPlannedCosts;
        protected long? _project;

        public virtual long ActivityResourceRevisionPointId
        {
            get { return _activityResourceRevisionPointId; }
        }

        public ActivityResourceRevision() { }

        public virtual long ActivityResourceId
        {
            get { return _activityResourceId; }
        }

        public virtual TimeUnit PlannedWorkingTimeUnit
        {
            get { return _plannedWorkingTimeUnit; }
        }

        /// <summary>
        /// RelatedUnit names the sibling property holding the unit, so PlannedWorkingTime is only
        /// meaningful together with PlannedWorkingTimeUnit; a bare value of 8 says nothing by
        /// itself.
        /// </summary>
        [RelatedUnit("PlannedWorkingTimeUnit")]
        public virtual long PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
        }

        /// <summary>
        /// Has no unit property of its own; the attribute points at the TimeUnit type instead of a
        /// sibling property.
        /// </summary>
        [RelatedUnit(typeof(TimeUnit))]
        public virtual long TotalPlannedWorkingTime
        {
            get { return _totalPlannedWorkingTime; }
        }

        public virtual TimeUnit RemainingWorkingTimeUnit
        {
            get { return _remainingWorkingTimeUnit; }
        }

        /// <summary>
        /// RemainingWorkingTimeUnit is a separate field from PlannedWorkingTimeUnit, so the two
        /// times may be in different units and must be converted before comparing.
        /// </summary>
        [RelatedUnit("RemainingWorkingTimeUnit")]
        public virtual long RemainingWorkingTime
        {
            get { return _remainingWorkingTime; }
        }

        public virtual ProjectGroupRevision ProjectGroup
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(this._session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, this.ContextRevisionPointId); }
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision> GetActivityResourceWorkingTimes(long contextRevisionPointId)
        {
            // Fetches the working time revisions owned by this resource, matched on the Owner
            // member against the entity id _activityResourceId, at the given point.
            IList<ActivityResourceWorkingTimeRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityResourceWorkingTimeRevision>(this._session, "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "ActivityResourceWorkingTimeRevisionPointId", "Owner", this._activityResourceId, contextRevisionPointId);
            IList<ActivityResourceWorkingTimeRevision> revisions = new List<ActivityResourceWorkingTimeRevision>();
            // Skips revisions of kind Delete; for example three fetched revisions, one of them
            // Delete, give a two-item result, and an empty fetch gives an empty read-only
            // collection.
            foreach (ActivityResourceWorkingTimeRevision rev in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                // Overwrites each working time's ContextRevisionPointId with the requested point
                // so its Activity and ActivityResource lookups resolve there too; this changes the
                // very objects the query service returned.
                rev.ContextRevisionPointId = contextRevisionPointId;
                revisions.Add(rev);
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision>(revisions);
        }

        public virtual ProjectGroupRevision GetProjectGroup(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(this._session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, contextRevisionPointId);
        }

        public virtual ProjectUserRevision ProjectUser
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId); }
        }

        public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, contextRevisionPointId);
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision ResourceRequest
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision>(this._session, "IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourceRequestRevisionPointId", this._resourceRequest, this.ContextRevisionPointId); }
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision GetResourceRequest(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision>(this._session, "IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourceRequestRevisionPointId", this._resourceRequest, contextRevisionPointId);
        }

        public virtual long PlannedWorkingTimeOnFirstDay
        {
            get { return _plannedWorkingTimeOnFirstDay; }
        }

        public virtual long PlannedWorkingTimeOnLastDay
        {
            get { return _plannedWorkingTimeOnLastDay; }
        }

        /// <summary>
        /// Declared as the OwnedElements subset of IElementRevision; same filtering and stamping as
        /// GetActivityResourceWorkingTimes, but at this revision's ContextRevisionPointId.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision> ActivityResourceWorkingTimes
        {
            get
            {
                IList<ActivityResourceWorkingTimeRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityResourceWorkingTimeRevision>(this._session, "ActivityResourceWorkingTimeRevision", "ActivityResourceWorkingTimeId", "ActivityResourceWorkingTimeRevisionPointId", "Owner", this._activityResourceId, this.ContextRevisionPointId);
                IList<ActivityResourceWorkingTimeRevision> revisions = new List<ActivityResourceWorkingTimeRevision>();
                foreach (ActivityResourceWorkingTimeRevision rev in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    rev.ContextRevisionPointId = this.ContextRevisionPointId;
                    revisions.Add(rev);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityResourceWorkingTimeRevision>(revisions);
            }
        }

        /// <summary>
        /// Resolves the owning activity from _owner through the mapping variant of the query
        /// service; it reads _owner, not _activity.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ActivityRevision Activity
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, this.ContextRevisionPointId); }
        }

        /// <summary>
        /// Returned as stored; nothing in this class derives the cost totals from the working
        /// times.
        /// </summary>
        public virtual double TotalInternalPersonalPlannedCosts
        {
            get { return _totalInternalPersonalPlannedCosts; }
        }

        public virtual ActivityRevision GetActivity(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ActivityRevision>(this._session, "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._owner, contextRevisionPointId);
        }

        public virtual double TotalExternalPersonalPlannedCosts
        {
            get { return _totalExternalPersonalPlannedCosts; }
        }

        /// <summary>
        /// Returns the stored id without a query, so callers can test for a link without loading
        /// the group revision; null means no id is stored.
        /// </summary>
        public virtual long? GetProjectGroupId()
        {
            return this._projectGroup;
        }

        public virtual ProjectRevision Project
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId); }
        }

        public virtual long? GetProjectUserId()
        {
            return this._projectUser;
        }

        public virtual ProjectRevision GetProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, contextRevisionPointId);
        }

        public virtual long? GetResourceRequestId()
        {
            return this._resourceRequest;
        }

        public virtual long? GetProjectId()
        {
            return this._project;
        }

        /// <summary>
        /// Cache overloads use ContextRevisionPointId rather than a passed point and give
        /// entityRevisionCache to the query service.
        /// </summary>
        public virtual ProjectGroupRevision GetProjectGroup(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(this._session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", this._projectGroup, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision GetResourceRequest(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision>(this._session, "IElementRevision", "ResourceRequestRevision", "ResourceRequestId", "ResourceRequestRevisionPointId", this._resourceRequest, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ProjectRevision GetProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(this._session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", this._project, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
