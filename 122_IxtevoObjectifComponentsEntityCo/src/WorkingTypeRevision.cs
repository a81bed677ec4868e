/*
 * Read-only snapshot of one WorkingType entity at one revision point: name, priority, description,
 * color, default flag and working kind, filled by NHibernate into private fields. It has no
 * navigation members of its own, but OnLoad still records the session and sets
 * ContextRevisionPointId to this revision's point. Equality and hashing use Id alone. Saves,
 * updates and deletes are vetoed unless the session's RiaSession mode has the matching flag.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;
using System;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(WorkingType))]
    public class WorkingTypeRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// Primary key of this revision row and the only value used for equality and hashing.
        /// </summary>
        private long _id;
        /// <summary>
        /// Id of the WorkingType entity this revision belongs to; it is returned as OriginalId.
        /// </summary>
        private long _workingTypeId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private Guid _cuid;
        private Guid _ouid;
        /// <summary>
        /// Revision point at which this snapshot was recorded; OnLoad copies it into
        /// ContextRevisionPointId.
        /// </summary>
        private long _workingTypeRevisionPointId;
        private bool _stub;
        private string _name;
        private long _priority;
        private string _description;
        private long _color;
        private bool _isDefault;
        private WorkingKind _workingKind;
        protected ISession _session;

        public virtual long Id => _id;
        public virtual long WorkingTypeId => _workingTypeId;
        public WorkingTypeRevision()
        {
            // empty contructor for Hibernate
        }

        public virtual long Version => _version;
        public virtual long EntityVersion => _entityVersion;
        public virtual EntityRevisionKind RevisionKind => _revisionKind;
        /// <summary>
        /// Starts as this revision's own point once OnLoad has run; callers may set it to another
        /// point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }
        /// <summary>
        /// The IRevision original id is the WorkingType entity id, not this revision's Id.
        /// </summary>
        public virtual long OriginalId => WorkingTypeId;
        public virtual Guid Cuid => _cuid;
        public virtual Guid Uuid => _uuid;
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        public virtual Guid Ouid => _ouid;
        public virtual bool Stub => _stub;
        public virtual long WorkingTypeRevisionPointId => _workingTypeRevisionPointId;
        public virtual long RevisionPointId => WorkingTypeRevisionPointId;
        public virtual string Name => _name;
        public virtual long Priority => _priority;
        [LargeTextFormat("RTF")]
        public virtual string Description => _description;
        public virtual long Color => _color;
        public virtual bool IsDefault => _isDefault;
        public virtual WorkingKind WorkingKind => _workingKind;

        /// <summary>
        /// A null or a non-WorkingTypeRevision gives false; otherwise only Id matters, so every
        /// other field may differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            WorkingTypeRevision other = obj as WorkingTypeRevision;
            if (object.ReferenceEquals(other, null))
            {
                return false;
            }
            return this.Id == other.Id;
        }

        /// <summary>
        /// Null-safe: two nulls are equal, and one null against an instance is not.
        /// </summary>
        public static bool operator ==(WorkingTypeRevision item1, WorkingTypeRevision item2)
        {
            if (!object.ReferenceEquals(item1, null))
            {
                return item1.Equals(item2);
            }
            return object.ReferenceEquals(item2, null);
        }

        public static bool operator !=(WorkingTypeRevision item1, WorkingTypeRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes the type name plus Id, for example "...WorkingTypeRevision|5" for Id 5, which
        /// keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingTypeRevision|" + this.Id.ToString()).GetHashCode();
        }

        #region ILifecycle Members

        /// <summary>
        /// Called by NHibernate after loading; it stores the session and points
        /// ContextRevisionPointId at this revision.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }
            ContextRevisionPointId = WorkingTypeRevisionPointId;
        }

        /// <summary>
        /// Lets the insert go ahead only if the session has a RiaSession whose Mode includes
        /// AllowRevisionAdd; otherwise it is vetoed.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        /// <summary>
        /// Update gate, keyed on AllowRevisionUpdate.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        /// <summary>
        /// Delete gate, keyed on AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (s.TryGetRiaSession(out riaSession) && riaSession.Mode.HasFlag(global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete))
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        #endregion ILifecycle Members
    }
}
