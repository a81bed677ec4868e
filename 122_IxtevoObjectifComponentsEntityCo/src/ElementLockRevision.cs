/*
 * Holds one stored revision of an ElementLock: read-only snapshot values such as ids, versions,
 * GUIDs, the owning element and user, a time stamp, and the revision point it was saved under.
 * NHibernate drives the object through the ILifecycle callbacks. OnLoad records the loading
 * session and seeds ContextRevisionPointId. OnSave, OnUpdate and OnDelete veto the write unless
 * the attached RiaSession's mode grants the matching revision permission. Equality and hashing
 * depend only on Id.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The attribute links this revision class to the ElementLock entity type through typeof.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock))]
    public class ElementLockRevision : ILifecycle, IRevision
    {
        // Id of the revision is not derived from the Entity base class, since we cannot have a many-to-one relationship to an interface.
        private long _id;
        /// <summary>
        /// These fields are exposed only through getters and nothing in this class assigns them, so
        /// an instance keeps the values it was loaded with.
        /// </summary>
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private long _elementLockId;
        private Guid _cuid;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private long _elementId;
        private bool _stub;
        private Guid _ouid;
        private long _userId;
        private long _elementLockRevisionPointId;
        private string _userName;
        private System.DateTime _timeStamp;

        /// <summary>
        /// Captured in OnLoad and replaced only when a different session loads the object.
        /// </summary>
        protected NHibernate.ISession _session;

        public virtual long Id
        {
            get { return _id; }
        }

        public ElementLockRevision()
        {        
        }

        #region ILifecycle implementation

        /// <summary>
        /// Runs after NHibernate loads the row. Seeding ContextRevisionPointId with this revision's
        /// own point makes the revision's context start where it was written, until a caller
        /// assigns another value.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (_session != s) _session = s;
            this.ContextRevisionPointId = _elementLockRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // Both tests must pass: a RiaSession must be attached and its Mode must contain every
            // bit of AllowRevisionAdd. For example, a mode holding only AllowRevisionUpdate
            // returns Veto, and NHibernate skips the insert.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // Applies the same rule to updates, keyed on AllowRevisionUpdate; with no RiaSession
            // attached the result is always Veto.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            // A delete goes through only with AllowRevisionDelete; otherwise the veto leaves the
            // row in place.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto; 
        }


        #endregion

        #region EntityRevision members
        
        public virtual long Version
        {
            get { return _version; }
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        /// <summary>
        /// Returns the type of revision that created this revision. Deleted or Modified.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        public virtual long ElementLockId
        {
            get { return _elementLockId; }
        }

        /// <summary>
        /// A plain settable value: OnLoad sets it, and callers may change it later.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        public virtual long OriginalId
        {
            // Returns the ElementLock's own id under the generic name, so OriginalId and
            // ElementLockId always match.
            get { return ElementLockId; }
        }

        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        #endregion // EntityRevision members

        #region IRevision members

        public virtual bool Stub
        { 
            get { return _stub;} 
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        /// <summary>
        /// Revision points are the Entity revision points where the revision were part of a common revisioned transaction (save).
        /// </summary>
        public virtual long ElementLockRevisionPointId
        {
            get { return _elementLockRevisionPointId; }
        }

        public virtual long ElementId 
        {
            get { return _elementId; } 
	    }

        public virtual long UserId 
        {
            get { return _userId; } 
	    }

        public virtual long RevisionPointId
        {
            // Forwards to the type-specific point id, so generic revision code sees the same
            // number as ElementLockRevisionPointId.
            get { return ElementLockRevisionPointId; }
        }

        #endregion

        public virtual string UserName 
        {
            get { return _userName; } 
	    }

        public virtual System.DateTime TimeStamp 
        {
            get { return _timeStamp; } 
	    }

#region Utility

        public override bool Equals(object obj)
        {
            ElementLockRevision toCompare = obj as ElementLockRevision;
            if (toCompare == null)
            {
                return false;
            }

            // Only Id is compared, so two instances both loaded with Id 42 are equal even if their
            // other fields differ. Any object that is not an ElementLockRevision, including null,
            // gives false.
            return (Id == toCompare.Id);
        }

        public static bool operator ==(ElementLockRevision item1, ElementLockRevision item2)
        {
            // Casting to Object makes this a reference null test instead of a recursive call into
            // this operator. When item1 is null, the result is true only if item2 is null as well.
            if ((Object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return ((Object)item2 == null);
        }

        public static bool operator !=(ElementLockRevision item1, ElementLockRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashes the type name plus '|' plus Id, for example the name followed by "|42". Equal
            // Ids produce identical strings, so the hash stays consistent with Equals.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementLockRevision|" + Id.ToString()).GetHashCode();
        }

#endregion // Utility

       
    }
}
