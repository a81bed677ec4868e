/*
 * Represents one stored revision of a profile component as a read-only object that NHibernate
 * loads and whose lifecycle hooks it calls. When an instance is loaded, OnLoad keeps the session
 * and sets ContextRevisionPointId to this revision's own point. The relation properties then pass
 * that point to RevisionQueryService to fetch the related view type, view attribute, command type,
 * extension, composition and profile revisions. Overloads taking a revision point id or an
 * IEntityRevisionCache let callers pick another point or supply a cache. OnSave, OnUpdate and
 * OnDelete veto writes according to flags in the RiaSession mode, and equality and hashing rest
 * only on Id.
 */
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.ObjectModel;




namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// The attribute ties this revision type to the ProfileComponent entity type. No code here
	/// assigns the mapped fields, so apart from DeletedRevisionStub and ContextRevisionPointId an
	/// instance's values only change through those private fields.
	/// </summary>
	[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent))]
	public class ProfileComponentRevision : ILifecycle, IRevision
	{
		#region Fields
		
		// Private fields for database-mapped properties
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private long _profileComponentId;
		private System.Guid _uuid;
		private bool _deletedRevisionStub;
		private System.Guid _cuid;
		private bool _isActive;
		private System.Guid _ouid;
		private bool _stub;
		private long _profileComponentRevisionPointId;
		private System.Guid _componentUuid;
		
		// Loading fields for master relationships
		protected long _profile;
		
		// Fields for persistence
		protected NHibernate.ISession _session;

		#endregion
		#region Basic properties

		/// <summary>
		/// Primary key of the revision row. Equals, == and GetHashCode compare only this value, so
		/// two instances built with the default constructor (both Id 0) count as equal.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		// Default constructor
		public ProfileComponentRevision() {}
	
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

		public virtual long ProfileComponentId
		{
			get { return _profileComponentId; }
		}

		/// <summary>
		/// Revision point that the relation properties and the cache overloads query at. OnLoad
		/// sets it to ProfileComponentRevisionPointId; on an instance from the default constructor
		/// it stays 0 until a caller assigns it.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Id of the profile component entity this row is a revision of, returned under the generic
		/// name alongside RevisionPointId.
		/// </summary>
		public virtual long OriginalId
		{
			get { return ProfileComponentId; }
		}

		public virtual System.Guid Uuid
		{
			get { return _uuid; }
		}

		/// <summary>
		/// Unlike the other mapped values, this flag can be changed from outside the class through
		/// the setter.
		/// </summary>
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		public virtual System.Guid Cuid
		{
			get { return _cuid; }
		}

		public virtual bool IsActive
		{
			get { return _isActive; }
		}

		public virtual System.Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual bool Stub
		{
			get { return _stub; }
		}

		public virtual long ProfileComponentRevisionPointId
		{
			get { return _profileComponentRevisionPointId; }
		}

		/// <summary>
		/// Same value as ProfileComponentRevisionPointId under the generic name; OnLoad copies it
		/// into ContextRevisionPointId.
		/// </summary>
		public virtual long RevisionPointId
		{
			get { return ProfileComponentRevisionPointId; }
		}

		
		public virtual System.Guid ComponentUuid
		{
			get { return _componentUuid; }
		}

		
		#endregion
		#region Relations

		/// <summary>
		/// Each access calls RevisionQueryService again, with _profileComponentId as the key and
		/// ContextRevisionPointId as the point. No result is kept on the instance, and the call
		/// uses _session, which is set only in OnLoad.
		/// </summary>
		public virtual
		ReadOnlyCollection<ProfileViewTypeRevision>
		ProfileViewTypes
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeRevision>( _session, "ProfileViewTypeRevision" , "ProfileViewTypeRevision", "ProfileViewTypeId", "ProfileComponent", "ProfileViewTypeRevisionPointId", _profileComponentId , ContextRevisionPointId); }
		}

		public virtual
		ReadOnlyCollection<ProfileViewAttributeRevision>
		ProfileViewAttributes
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewAttributeRevision>( _session, "ProfileViewAttributeRevision" , "ProfileViewAttributeRevision", "ProfileViewAttributeId", "ProfileComponent", "ProfileViewAttributeRevisionPointId", _profileComponentId , ContextRevisionPointId); }
		}

		public virtual
		ReadOnlyCollection<ProfileCommandTypeRevision>
		ProfileCommandTypes
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileCommandTypeRevision>( _session, "ProfileCommandTypeRevision" , "ProfileCommandTypeRevision", "ProfileCommandTypeId", "ProfileComponent", "ProfileCommandTypeRevisionPointId", _profileComponentId , ContextRevisionPointId); }
		}

		/// <summary>
		/// Looks up the profile revision by the stored _profile key rather than by
		/// _profileComponentId, at ContextRevisionPointId.
		/// </summary>
		public virtual ProfileRevision Profile
		{
			get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , ContextRevisionPointId); }
		}

		#endregion
		#region Equality and identity

		// Static equality operators
		public override bool Equals(object obj)
		{
			// A null or an object of another type gives false, while a subclass instance passes
			// the cast and is compared by Id. The null test below goes through the overloaded ==,
			// which takes its ReferenceEquals branch, so it does not recurse.
			ProfileComponentRevision other = obj as ProfileComponentRevision;
			if (other == null)
			{ return false; }
			return this.Id == other.Id;
		}

		/// <summary>
		/// Two nulls are equal and null against an instance is unequal; otherwise the left
		/// operand's Equals decides. For example, revisions with Id 7 held as two separate objects
		/// compare equal.
		/// </summary>
		public static bool operator == (ProfileComponentRevision item1, ProfileComponentRevision item2)
		{
			if (object.ReferenceEquals(item1, null))
			{
				return object.ReferenceEquals(item2, null);
			}
			return item1.Equals(item2);
		}

		public static bool operator !=(ProfileComponentRevision item1, ProfileComponentRevision item2)
		{
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Hashes a string made of the fixed type name, a bar and the Id, such as the full class
		/// name followed by "|7", so equal Ids give equal hashes as Equals requires. Using typeof
		/// rather than GetType keeps subclass instances consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
		    return (typeof(ProfileComponentRevision).ToString() + "|" + Id).GetHashCode();
		}

		#endregion
#region ILifecycle implementation

		/// <summary>
		/// NHibernate calls this after loading the row. Keeping the session is what lets the
		/// relation getters query at all. Copying this revision's point into ContextRevisionPointId
		/// makes them resolve related revisions as of that point, and replaces any value a caller
		/// set earlier.
		/// </summary>
		void ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (!object.ReferenceEquals(_session, s)) _session = s;
			
			ContextRevisionPointId = _profileComponentRevisionPointId;

		}
		 

		/// <summary>
		/// Returns Veto only when the session has an attached RiaSession whose Mode contains every
		/// bit of AllowRevisionAdd. Without a RiaSession, or without that flag, the save proceeds.
		/// For example, a Mode holding only AllowRevisionAdd vetoes saves, while updates and
		/// deletes are vetoed only if their own flags are also present.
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

		/// <summary>
		/// Same test as OnSave, keyed on AllowRevisionUpdate.
		/// </summary>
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

		/// <summary>
		/// Same test again, keyed on AllowRevisionDelete; each hook checks only its own flag.
		/// </summary>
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
		/// Same pattern as the other collection properties: a fresh service call on each access at
		/// ContextRevisionPointId, with _profileComponentId as the key.
		/// </summary>
		public virtual
		ReadOnlyCollection<ProfileViewTypeExtensionRevision>
		ProfileViewTypeExtensions
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeExtensionRevision>( _session, "ProfileViewTypeExtensionRevision" , "ProfileViewTypeExtensionRevision", "ProfileViewTypeExtensionId", "ProfileComponent", "ProfileViewTypeExtensionRevisionPointId", _profileComponentId , ContextRevisionPointId); }
		}

		public virtual
		ReadOnlyCollection<ProfileViewTypeCompositionRevision>
		ProfileViewTypeCompositions
		{
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeCompositionRevision>( _session, "ProfileViewTypeCompositionRevision" , "ProfileViewTypeCompositionRevision", "ProfileViewTypeCompositionId", "ProfileComponent", "ProfileViewTypeCompositionRevisionPointId", _profileComponentId , ContextRevisionPointId); }
		}		

		/// <summary>
		/// Same query as ProfileViewTypes, but at a revision point the caller chooses;
		/// ContextRevisionPointId is neither used nor changed.
		/// </summary>
		public virtual
		ReadOnlyCollection<ProfileViewTypeRevision>
		GetProfileViewTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeRevision>( _session, "ProfileViewTypeRevision" , "ProfileViewTypeRevision", "ProfileViewTypeId", "ProfileComponent", "ProfileViewTypeRevisionPointId", _profileComponentId , contextRevisionPointId);
		}

		public virtual
		ReadOnlyCollection<ProfileViewAttributeRevision>
		GetProfileViewAttributes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewAttributeRevision>( _session, "ProfileViewAttributeRevision" , "ProfileViewAttributeRevision", "ProfileViewAttributeId", "ProfileComponent", "ProfileViewAttributeRevisionPointId", _profileComponentId , contextRevisionPointId);
		}

		public virtual
		ReadOnlyCollection<ProfileCommandTypeRevision>
		GetProfileCommandTypes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileCommandTypeRevision>( _session, "ProfileCommandTypeRevision" , "ProfileCommandTypeRevision", "ProfileCommandTypeId", "ProfileComponent", "ProfileCommandTypeRevisionPointId", _profileComponentId , contextRevisionPointId);
		}

		public virtual
		ReadOnlyCollection<ProfileViewTypeExtensionRevision>
		GetProfileViewTypeExtensions(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeExtensionRevision>( _session, "ProfileViewTypeExtensionRevision" , "ProfileViewTypeExtensionRevision", "ProfileViewTypeExtensionId", "ProfileComponent", "ProfileViewTypeExtensionRevisionPointId", _profileComponentId , contextRevisionPointId);
		}

		public virtual
		ReadOnlyCollection<ProfileViewTypeCompositionRevision>
		GetProfileViewTypeCompositions(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeCompositionRevision>( _session, "ProfileViewTypeCompositionRevision" , "ProfileViewTypeCompositionRevision", "ProfileViewTypeCompositionId", "ProfileComponent", "ProfileViewTypeCompositionRevisionPointId", _profileComponentId , contextRevisionPointId);
		}
		/// <summary>
		/// Profile lookup at a caller-chosen point, using the same _profile key as the Profile
		/// property.
		/// </summary>
		public virtual ProfileRevision GetProfile(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , contextRevisionPointId);
		}

		/// <summary>
		/// Returns the stored key as a nullable, but the field is a plain long, so the result is
		/// never null; an unset key comes back as 0.
		/// </summary>
		public virtual long? GetProfileId()
		{
			return _profile;
		}		

		/// <summary>
		/// The cache overloads query at ContextRevisionPointId like the properties, and also hand
		/// the IEntityRevisionCache to the service.
		/// </summary>
		public virtual
		ReadOnlyCollection<ProfileViewTypeRevision>
		GetProfileViewTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeRevision>( _session, "ProfileViewTypeRevision" , "ProfileViewTypeRevision", "ProfileViewTypeId", "ProfileComponent", "ProfileViewTypeRevisionPointId", _profileComponentId , ContextRevisionPointId, entityRevisionCache);
		}

		public virtual
		ReadOnlyCollection<ProfileViewAttributeRevision>
		GetProfileViewAttributes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewAttributeRevision>( _session, "ProfileViewAttributeRevision" , "ProfileViewAttributeRevision", "ProfileViewAttributeId", "ProfileComponent", "ProfileViewAttributeRevisionPointId", _profileComponentId , ContextRevisionPointId, entityRevisionCache);
		}

		public virtual
		ReadOnlyCollection<ProfileCommandTypeRevision>
		GetProfileCommandTypes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileCommandTypeRevision>( _session, "ProfileCommandTypeRevision" , "ProfileCommandTypeRevision", "ProfileCommandTypeId", "ProfileComponent", "ProfileCommandTypeRevisionPointId", _profileComponentId , ContextRevisionPointId, entityRevisionCache);
		}

		public virtual
		ReadOnlyCollection<ProfileViewTypeExtensionRevision>
		GetProfileViewTypeExtensions(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeExtensionRevision>( _session, "ProfileViewTypeExtensionRevision" , "ProfileViewTypeExtensionRevision", "ProfileViewTypeExtensionId", "ProfileComponent", "ProfileViewTypeExtensionRevisionPointId", _profileComponentId , ContextRevisionPointId, entityRevisionCache);
		}

		public virtual
		ReadOnlyCollection<ProfileViewTypeCompositionRevision>
		GetProfileViewTypeCompositions(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProfileViewTypeCompositionRevision>( _session, "ProfileViewTypeCompositionRevision" , "ProfileViewTypeCompositionRevision", "ProfileViewTypeCompositionId", "ProfileComponent", "ProfileViewTypeCompositionRevisionPointId", _profileComponentId , ContextRevisionPointId, entityRevisionCache);
		}
		/// <summary>
		/// Cache-aware counterpart of Profile, still at ContextRevisionPointId.
		/// </summary>
		public virtual ProfileRevision GetProfile(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>( _session, "IElementRevision" , "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile , ContextRevisionPointId, entityRevisionCache);
		}

		#endregion
	}
}
