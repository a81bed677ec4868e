/*
 * Represents one stored revision of a profile property type as a read-only NHibernate object that
 * refers to a property type revision and a profile revision. OnLoad keeps the session and sets
 * ContextRevisionPointId to this revision's own point. The PropertyType and Profile properties
 * then resolve those two related revisions through RevisionQueryService at that point, using the
 * _propertyType and _profile keys. Overloads accept an explicit revision point or an
 * IEntityRevisionCache, and OnSave, OnUpdate and OnDelete veto writes according to RiaSession mode
 * flags.
 */
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;






namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// The attribute ties this revision type to the ProfilePropertyType entity type.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType))]
	public class ProfilePropertyTypeRevision : ILifecycle, IRevision
	{
		#region Fields
		
		// Private fields for database-mapped properties
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private long _profilePropertyTypeId;
		private bool _deletedRevisionStub;
		private System.Guid _uuid;
		private System.Guid _cuid;
		private System.Guid _ouid;
		private long _profilePropertyTypeRevisionPointId;
		private bool _stub;
		
		// Loading fields for master relationships
		protected long _propertyType;
		/// <summary>
		/// Together with _propertyType above, holds a key of a related row. Both are passed as
		/// lookup keys to RevisionQueryService and are returned by GetPropertyTypeId and
		/// GetProfileId.
		/// </summary>
		protected long _profile;
		
		// Fields for persistence
		protected NHibernate.ISession _session;

		#endregion
		#region Basic properties

		/// <summary>
		/// Row key; the only value Equals, == and GetHashCode look at, so unsaved instances with Id
		/// 0 compare equal.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		// Default constructor
		public ProfilePropertyTypeRevision() {}
	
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

		public virtual long ProfilePropertyTypeId
		{
			get { return _profilePropertyTypeId; }
		}

		/// <summary>
		/// Point at which PropertyType, Profile and the cache overloads resolve relations. It is 0
		/// until OnLoad or a caller sets it.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		public virtual long OriginalId
		{
			get { return ProfilePropertyTypeId; }
		}

		public virtual System.Guid Uuid
		{
			get { return _uuid; }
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

		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual long ProfilePropertyTypeRevisionPointId
		{
			get { return _profilePropertyTypeRevisionPointId; }
		}

		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual long RevisionPointId
		{
			get { return ProfilePropertyTypeRevisionPointId; }
		}

		
		#endregion
		#region Relations

		/// <summary>
		/// Resolved through the IPropertyTypeRevision interface rather than a concrete class, so
		/// the result can be any implementing type. Each access calls the service again using
		/// _session, which is null until OnLoad runs.
		/// </summary>
		public virtual
		IPropertyTypeRevision
		PropertyType
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>( _session, "IPropertyTypeRevision" , "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType , ContextRevisionPointId); }
		}

		public virtual ProfileRevision Profile
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , ContextRevisionPointId); }
		}

		#endregion
		#region Equality and identity

		// Static equality operators
		public override bool Equals(object obj)
		{
			// Another type or null gives false. The null check uses the overloaded ==, whose
			// ReferenceEquals branch stops any recursion.
			ProfilePropertyTypeRevision other = obj as ProfilePropertyTypeRevision;
			if (other == null)
			{ return false; }
			return this.Id == other.Id;
		}

		public static bool operator == (ProfilePropertyTypeRevision item1, ProfilePropertyTypeRevision item2)
		{
			if (object.ReferenceEquals(item1, null))
			{
				return object.ReferenceEquals(item2, null);
			}
			return item1.Equals(item2);
		}

		public static bool operator !=(ProfilePropertyTypeRevision item1, ProfilePropertyTypeRevision item2)
		{
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Builds a string from the fixed type name, a bar and the Id, so equal Ids hash alike,
		/// matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
		    return (typeof(ProfilePropertyTypeRevision).ToString() + "|" + Id).GetHashCode();
		}

		#endregion
#region ILifecycle implementation

		/// <summary>
		/// Stores the loading session for later relation queries and pins the relation context to
		/// this revision's own point, replacing any earlier ContextRevisionPointId.
		/// </summary>
		void ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (!object.ReferenceEquals(_session, s)) _session = s;
			
			ContextRevisionPointId = _profilePropertyTypeRevisionPointId;

		}
		 

		/// <summary>
		/// Vetoes only when a RiaSession is attached and its Mode includes all bits of the flag; a
		/// missing RiaSession lets the operation proceed. OnUpdate and OnDelete repeat this with
		/// their own flags.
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
		/// Resolves the property type at a point the caller gives, leaving ContextRevisionPointId
		/// untouched.
		/// </summary>
		public virtual
		IPropertyTypeRevision
		GetPropertyType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>( _session, "IPropertyTypeRevision" , "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType , contextRevisionPointId);
		}

		public virtual ProfileRevision GetProfile(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , contextRevisionPointId);
		}

		/// <summary>
		/// The field is a non-nullable long, so this never returns null; an unset key reads as 0.
		/// </summary>
		public virtual long? GetPropertyTypeId()
		{
			return _propertyType;
		}

		public virtual long? GetProfileId()
		{
			return _profile;
		}		

		/// <summary>
		/// Uses ContextRevisionPointId plus the supplied cache rather than a caller-given point.
		/// </summary>
		public virtual
		IPropertyTypeRevision
		GetPropertyType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>( _session, "IPropertyTypeRevision" , "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType , ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ProfileRevision GetProfile(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , ContextRevisionPointId, entityRevisionCache);
		}

		#endregion
	}
}
