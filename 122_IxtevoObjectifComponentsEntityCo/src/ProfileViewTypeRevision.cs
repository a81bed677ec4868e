/*
 * Represents one stored revision of a profile view type as a read-only NHibernate object whose
 * only relation is the profile component revision it refers to. OnLoad keeps the session and sets
 * ContextRevisionPointId to this revision's own point. ProfileComponent then resolves the
 * component revision through RevisionQueryService at that point, using the _profileComponent key.
 * Overloads take an explicit point or an IEntityRevisionCache, and the save, update and delete
 * hooks veto according to RiaSession mode flags.
 */
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;






namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileViewType))]
	public class ProfileViewTypeRevision : ILifecycle, IRevision
	{
		#region Fields
		
		// Private fields for database-mapped properties
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private long _profileViewTypeId;
		private System.Guid _uuid;
		private System.Guid _cuid;
		private bool _deletedRevisionStub;
		private System.Guid _ouid;
		private bool _stub;
		private long _profileViewTypeRevisionPointId;
		private System.Guid _viewUuid;
		
		// Loading fields for master relationships
		protected long _profileComponent;
		
		// Fields for persistence
		protected NHibernate.ISession _session;

		#endregion
		#region Basic properties

		/// <summary>
		/// Row key and sole basis of equality and hashing; two never-loaded instances both have Id
		/// 0 and compare equal.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		// Default constructor
		public ProfileViewTypeRevision() {}
	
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

		public virtual long ProfileViewTypeId
		{
			get { return _profileViewTypeId; }
		}

		/// <summary>
		/// Point at which ProfileComponent and the cache overload query. OnLoad sets it, and it
		/// stays 0 on a default-constructed instance unless a caller assigns it.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		public virtual long OriginalId
		{
			get { return ProfileViewTypeId; }
		}

		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		public virtual System.Guid Cuid
		{
			get { return _cuid; }
		}

		public virtual System.Guid Uuid
		{
			get { return _uuid; }
		}

		public virtual long ProfileViewTypeRevisionPointId
		{
			get { return _profileViewTypeRevisionPointId; }
		}

		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual System.Guid ViewUuid
		{
			get { return _viewUuid; }
		}

		public virtual long RevisionPointId
		{
			get { return ProfileViewTypeRevisionPointId; }
		}

		
		#endregion
		#region Relations

		/// <summary>
		/// Looks up the component revision by the stored _profileComponent key, calling the service
		/// again on every access with _session, which is null before OnLoad.
		/// </summary>
		public virtual ProfileComponentRevision ProfileComponent
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>( _session, "ProfileComponentRevision" , "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent , ContextRevisionPointId); }
		}

		#endregion
		#region Equality and identity

		// Static equality operators
		public override bool Equals(object obj)
		{
			// Null or a foreign type yields false; the null test runs through the overloaded ==,
			// which stops at ReferenceEquals, so it cannot loop back here.
			ProfileViewTypeRevision other = obj as ProfileViewTypeRevision;
			if (other == null)
			{ return false; }
			return this.Id == other.Id;
		}

		public static bool operator == (ProfileViewTypeRevision item1, ProfileViewTypeRevision item2)
		{
			if (object.ReferenceEquals(item1, null))
			{
				return object.ReferenceEquals(item2, null);
			}
			return item1.Equals(item2);
		}

		public static bool operator !=(ProfileViewTypeRevision item1, ProfileViewTypeRevision item2)
		{
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Hashes the fixed type name joined to the Id by a bar, so instances that Equals treats as
		/// equal, including subclass instances, hash the same.
		/// </summary>
		public override int GetHashCode()
		{
		    return (typeof(ProfileViewTypeRevision).ToString() + "|" + Id).GetHashCode();
		}

		#endregion
#region ILifecycle implementation

		/// <summary>
		/// Keeps the session the relation lookups need and sets the context point to this
		/// revision's own point, overwriting any value a caller assigned.
		/// </summary>
		void ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (!object.ReferenceEquals(_session, s)) _session = s;
			
			ContextRevisionPointId = _profileViewTypeRevisionPointId;

		}
		 

		/// <summary>
		/// Veto only if a RiaSession is attached and its Mode has every bit of AllowRevisionAdd;
		/// otherwise the save goes ahead. The two hooks below do the same with AllowRevisionUpdate
		/// and AllowRevisionDelete.
		/// </summary>
		NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// Prevent saving of revision objects if the session's mode has this flag set.
			if (!s.TryGetRiaSession(out riaSession) || 
			    (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != RiaSessionMode.AllowRevisionAdd)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			else
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}
		}

		NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// Prevent updating of revision objects if the session's mode has this flag set.
			if (!s.TryGetRiaSession(out riaSession) || 
			    (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != RiaSessionMode.AllowRevisionUpdate)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			else
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}
		}

		NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// Prevent deleting of revision objects if the session's mode has this flag set.
			if (!s.TryGetRiaSession(out riaSession) || 
			    (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != RiaSessionMode.AllowRevisionDelete)
			{
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			}
			else
			{
				return NHibernate.Classic.LifecycleVeto.Veto;
			}
		}
		#endregion
		#region Relationship loading

		/// <summary>
		/// Same lookup as ProfileComponent, but at the point passed in rather than
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ProfileComponentRevision GetProfileComponent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>( _session, "ProfileComponentRevision" , "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent , contextRevisionPointId);
		}

		/// <summary>
		/// Never null despite the nullable return, because the field is a plain long; an unset key
		/// comes back as 0.
		/// </summary>
		public virtual long? GetProfileComponentId()
		{
			return _profileComponent;
		}		

		/// <summary>
		/// Queries at ContextRevisionPointId and passes the cache on to the service.
		/// </summary>
		public virtual ProfileComponentRevision GetProfileComponent(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>( _session, "ProfileComponentRevision" , "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent , ContextRevisionPointId, entityRevisionCache);
		}

		#endregion
	}
}
