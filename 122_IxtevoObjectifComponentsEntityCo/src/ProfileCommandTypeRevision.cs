/*
 * Holds one stored revision of a ProfileCommandType, including the command's GUID and a stored
 * ProfileComponent id. It can also resolve that component as a ProfileComponentRevision through
 * RevisionQueryService. OnLoad keeps the loading NHibernate session and sets
 * ContextRevisionPointId to the revision's own point. The ProfileComponent property and the
 * GetProfileComponent overloads then pass that session and the stored id, together with the
 * context point, an explicit point or a cache, to the query service. Writes are vetoed unless the
 * RiaSession mode grants the matching revision permission, and equality uses Id alone.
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
    /// The attribute links this revision class to the ProfileCommandType entity type through
    /// typeof.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileCommandType))]
    public class ProfileCommandTypeRevision : ILifecycle, IRevision
    {
        // Id of the revision is not derived from the Entity base class, since we cannot have a many-to-one relationship to an interface.
        private long _id;
        /// <summary>
        /// These snapshot fields are read only through getters and are not assigned anywhere in
        /// this class.
        /// </summary>
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private long _profileCommandTypeId;
        private Guid _uuid;
        private Guid _cuid;
        private bool _deletedRevisionStub;
        private Guid _ouid;
        private bool _stub;
        private long _profileCommandTypeRevisionPointId;
        private Guid _commandUuid;

        public virtual long Id
        {
            get { return _id; }
        }

        public ProfileCommandTypeRevision()
        {        
        }

        #region ILifecycle implementation

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The lookups below pass _session straight to RevisionQueryService, so it must be set
            // here before ProfileComponent or GetProfileComponent is used.
            if (_session != s) _session = s;
            // The default context becomes this revision's own point, so ProfileComponent initially
            // resolves the component as of the point where this command type revision was written.
            this.ContextRevisionPointId = _profileCommandTypeRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // The RiaSession must exist and its Mode must include all bits of AllowRevisionAdd; if
            // either check fails, the insert is vetoed.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // Updates need AllowRevisionUpdate in the attached RiaSession's mode; otherwise
            // NHibernate skips the update.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
            {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            // Deletes need AllowRevisionDelete; with no RiaSession attached the result is always
            // Veto.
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

        public virtual long ProfileCommandTypeId
        {
            get { return _profileCommandTypeId; }
        }

        /// <summary>
        /// Writable so that callers can move the point the ProfileComponent property resolves
        /// against. For example, setting it to 120 makes the property look up the component at
        /// point 120.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        public virtual long OriginalId
        {
            // Returns the ProfileCommandType's own id under the generic revision name.
            get { return ProfileCommandTypeId; }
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

        /// <summary>
        /// Revision points are the Entity revision points where the revision were part of a common revisioned transaction (save).
        /// </summary>
        public virtual long ProfileCommandTypeRevisionPointId
        {
            get { return _profileCommandTypeRevisionPointId; }
        }

        public virtual bool Stub
        { 
            get { return _stub;} 
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        public virtual Guid CommandUuid 
        {
            get { return _commandUuid; } 
	    }

        public virtual long RevisionPointId
        {
            // Forwards to the type-specific point id, so both properties always return the same
            // value.
            get { return ProfileCommandTypeRevisionPointId; }
        }

        #endregion

        /// <summary>
        /// Returns ProfileComponent for this ProfileCommandType in the same context as this revision. 
        /// </summary>
        /// <returns>ProfileComponentRevision or null when not found.</returns>
        public virtual ProfileComponentRevision ProfileComponent
        {
            get 
            { 
                // Looks up the component revision for the stored id at ContextRevisionPointId.
                // According to the summary above, the result is null when nothing matches.
                return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// The stored ProfileComponent id that serves as the lookup key for the property and for
        /// every GetProfileComponent overload.
        /// </summary>
        protected long _profileComponent;
		
		/// <summary>
		/// Set only in OnLoad; every component lookup depends on it.
		/// </summary>
		protected NHibernate.ISession _session;

#region Utility

        public override bool Equals(object obj)
        {
            ProfileCommandTypeRevision toCompare = obj as ProfileCommandTypeRevision;
            if (toCompare == null)
            {
                return false;
            }

            // Identity rests on Id alone, so other differing fields do not affect the result, and
            // a non-matching type or null gives false.
            return (Id == toCompare.Id);
        }

        public static bool operator ==(ProfileCommandTypeRevision item1, ProfileCommandTypeRevision item2)
        {
            // The Object cast avoids re-entering this operator. Two nulls compare equal, and a
            // single null compares unequal.
            if ((Object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return ((Object)item2 == null);
        }

        public static bool operator !=(ProfileCommandTypeRevision item1, ProfileCommandTypeRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The type-prefixed string of Id makes equal Ids hash equally, which matches Equals.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileCommandTypeRevision|" + Id.ToString()).GetHashCode();
        }

#endregion // Utility

       
		/// <summary>
		/// Performs the same lookup as the property, but at a point chosen by the caller, and
		/// leaves ContextRevisionPointId unchanged.
		/// </summary>
		public virtual ProfileComponentRevision GetProfileComponent(long contextRevisionPointId)
		{
            return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, contextRevisionPointId);
		}
		
		public virtual long? GetProfileComponentId()
		{
			// The field is a plain long, so the nullable result always has a value: 0 if the field
			// still holds its default.
			return _profileComponent;
		}
		
		public virtual ProfileComponentRevision GetProfileComponent(IEntityRevisionCache entityRevisionCache)
		{
			// Resolves at ContextRevisionPointId like the property, but also passes the cache to
			// the query service as an extra argument.
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, this.ContextRevisionPointId, entityRevisionCache);
		}
    }
}
