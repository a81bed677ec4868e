/*
 * Holds one stored revision of an activity cost as a read-only snapshot: scalar values sit in
 * private fields that nothing in the class assigns, and the related project user, cost category
 * and activity revisions are fetched on demand from RevisionQueryService using the stored foreign
 * ids. When NHibernate loads an instance, OnLoad keeps the session and sets ContextRevisionPointId
 * to the instance's own revision point, so the navigation properties resolve related revisions at
 * that point unless a caller changes it. Each relationship comes in three forms: a property using
 * ContextRevisionPointId, a method taking an explicit revision point, and a method taking an
 * IEntityRevisionCache. Save, update and delete are vetoed unless the current RIA session mode
 * allows them.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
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
    /// <summary>
    /// RevisionedEntityType ties this revision type to the ActivityCost entity, and implementing
    /// ILifecycle makes NHibernate call the OnLoad, OnSave, OnUpdate and OnDelete hooks below.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityCost))]
    public class ActivityCostRevision : global::NHibernate.Classic.ILifecycle, IRevision
    {
        private long _id;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private bool _deletedRevisionStub;
        private Guid _cuid;
        private Guid _uuid;
        private long _activityCostId;
        private bool _stub;
        private Guid _ouid;
        private long _activityCostRevisionPointId;
        private string _name;
        private double _plannedCosts;
        private double _actualCosts;
        private DateTime? _registrationDate;
        /// <summary>
        /// _projectUser is nullable, so the project user lookups hand null to the query service
        /// when no id is stored; _costCategory and _activity are non-nullable ids.
        /// </summary>
        protected long? _projectUser;
        protected long _costCategory;
        protected long _activity;
        /// <summary>
        /// Assigned only in OnLoad, so an instance built with the constructor and never loaded by
        /// NHibernate passes a null session to every lookup.
        /// </summary>
        protected ISession _session;
        private PaymentDueKind _paymentDue;

        public virtual long Id
        {
            get { return _id; }
        }

        public ActivityCostRevision() { }

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Revision point used by the navigation properties and the cache overloads; OnLoad sets it
        /// to ActivityCostRevisionPointId, and callers may overwrite it to view related revisions
        /// at another point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// OriginalId and RevisionPointId fulfil IRevision by forwarding to the entity-specific
        /// ActivityCostId and ActivityCostRevisionPointId.
        /// </summary>
        public virtual long OriginalId
        {
            get { return this.ActivityCostId; }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { this._deletedRevisionStub = value; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual long ActivityCostId
        {
            get { return _activityCostId; }
        }

        public virtual long ActivityCostRevisionPointId
        {
            get { return _activityCostRevisionPointId; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        public virtual long RevisionPointId
        {
            get { return this.ActivityCostRevisionPointId; }
        }

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual double PlannedCosts
        {
            get { return _plannedCosts; }
        }

        public virtual double ActualCosts
        {
            get { return _actualCosts; }
        }

        public virtual DateTime? RegistrationDate
        {
            get { return _registrationDate; }
        }

        public virtual ProjectUserRevision ProjectUser
        {
            // Resolves the project user revision valid at ContextRevisionPointId from the stored
            // id; the string arguments name the revision type and the id and revision point
            // members the query service matches on.
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId); }
        }

        /// <summary>
        /// Same lookup at a caller-supplied point; ContextRevisionPointId is left unchanged.
        /// </summary>
        public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, contextRevisionPointId);
        }

        public virtual CostCategoryRevision CostCategory
        {
            // Passes CostCategoryRevision as the first name where the other lookups pass
            // IElementRevision; these strings must stay in step with how the query service finds
            // each revision type.
            get { return RevisionQueryService.GetInverseRelationshipRevision<CostCategoryRevision>(this._session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "CostCategoryRevisionPointId", this._costCategory, this.ContextRevisionPointId); }
        }

        public virtual CostCategoryRevision GetCostCategory(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CostCategoryRevision>(this._session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "CostCategoryRevisionPointId", this._costCategory, contextRevisionPointId);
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
        /// Equality rests on Id alone: two instances with the same Id are equal whatever their
        /// other values, and null or any other type is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ActivityCostRevision castedObj = obj as ActivityCostRevision;
            if ((object)castedObj == null)
                return false;
            else
                return this.Id == castedObj.Id;
        }

        /// <summary>
        /// Casting to object before the null checks keeps them from recursing into this operator;
        /// two nulls are equal, one null is not.
        /// </summary>
        public static bool operator == (ActivityCostRevision item1, ActivityCostRevision item2)
        {
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return (object)item2 == null;
        }

        public static bool operator != (ActivityCostRevision item1, ActivityCostRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes a type-prefixed string of Id, matching Equals; for example Id 7 hashes the string
        /// ending in |7.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision|" + this.Id.ToString()).GetHashCode();
        }

        void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession session, object obj)
        {
            if (_session != session)
            {
                this._session = session;
            }

            // Defaults the navigation context to this revision's own point, so related revisions
            // resolve as of the point this row belongs to.
            this.ContextRevisionPointId = this._activityCostRevisionPointId;
        }

        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession session)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
            // Vetoes the insert when no RIA session is attached or its Mode lacks
            // AllowRevisionAdd; for example a Mode carrying only AllowRevisionUpdate still vetoes
            // a save.
            if (!session.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
                return global::NHibernate.Classic.LifecycleVeto.Veto;

            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }
 
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnUpdate(global::NHibernate.ISession session)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
            if (!session.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
                return global::NHibernate.Classic.LifecycleVeto.Veto;
            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }
 
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnDelete(global::NHibernate.ISession session)
        {
            Ixtevo.RiaFramework.RiaServices.RiaSession riaSession;
            // Each hook tests its own flag, so a mode may allow adding revisions yet veto deleting
            // them.
            if (!session.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
                return global::NHibernate.Classic.LifecycleVeto.Veto;
            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        public virtual PaymentDueKind PaymentDue
        {
            get { return _paymentDue; }
        }

        /// <summary>
        /// Returns the raw stored id without a query, letting callers check or compare the link
        /// without loading the related revision.
        /// </summary>
        public virtual long? GetProjectUserId()
        {
            return this._projectUser;
        }

        public virtual long? GetCostCategoryId()
        {
            return this._costCategory;
        }

        public virtual long? GetActivityId()
        {
            return this._activity;
        }

        /// <summary>
        /// Cache overloads still use ContextRevisionPointId rather than a passed point, and give
        /// entityRevisionCache to the query service.
        /// </summary>
        public virtual ProjectUserRevision GetProjectUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(this._session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", this._projectUser, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual CostCategoryRevision GetCostCategory(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CostCategoryRevision>(this._session, "CostCategoryRevision", "CostCategoryRevision", "CostCategoryId", "CostCategoryRevisionPointId", this._costCategory, this.ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ActivityRevision GetActivity(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(this._session, "IElementRevision", "ActivityRevision", "ActivityId", "ActivityRevisionPointId", this._activity, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
